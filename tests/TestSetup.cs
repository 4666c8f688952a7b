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
        Environment.SetEnvironmentVariable("PUZZLE_DATA_DIR", Directory.CreateTempSubdirectory("twin-boards-unit").FullName);
        Environment.CurrentDirectory = HostRun.RepoRoot;
    }
}
