using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>In-process tests share the engine's statics: one persistent data folder for this process, set before the game reads it.</summary>
static class TestSetup
{
    [ModuleInitializer]
    internal static void Init()
    {
        string dataDir = Directory.CreateTempSubdirectory("twin-boards-unit").FullName;
        Environment.SetEnvironmentVariable("PUZZLE_DATA_DIR", dataDir);
        AppDomain.CurrentDomain.ProcessExit += (sender, args) => Directory.Delete(dataDir, true);
        Environment.CurrentDirectory = HostRun.RepoRoot;
    }

    /// <summary>The game started once in this process, as the host starts it (a first start, on Classic 1-1).</summary>
    public static void BootOnce()
    {
        if (CoinManager.Instance == null)
        {
            Host.Program.Boot();
            Host.Program.Do("wait 6");
        }
    }
}
