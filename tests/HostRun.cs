using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Runs the start (host/) as a user does, in its own process with its own data folder, and returns what it printed.</summary>
public sealed class HostRun : IDisposable
{
    public static readonly string RepoRoot = FindRoot();

    public readonly string DataDir = Directory.CreateTempSubdirectory("twin-boards-test").FullName;

    public string Env { get; set; } = "";

    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Game.slnx"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    /// <summary>One run of the host over these command lines (each run is a new start of the game).</summary>
    public string Run(params string[] commands)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            WorkingDirectory = RepoRoot,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        info.Environment["PUZZLE_DATA_DIR"] = DataDir;
        foreach (string pair in Env.Split(';', StringSplitOptions.RemoveEmptyEntries))
            info.Environment[pair.Substring(0, pair.IndexOf('='))] = pair.Substring(pair.IndexOf('=') + 1);
        using Process p = Process.Start(info);
        p.StandardInput.Write(string.Join("\n", commands) + "\n");
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output;
    }

    public void Dispose() { Directory.Delete(DataDir, true); }

    /// <summary>The shortest answers of the shipped CLASSIC levels, in order.</summary>
    public static readonly string[] Classic =
    {
        "down left", "left left right right", "down down up up right", "right right right down down left",
        "left right up up left down left", "right right right right left left left left", "right right down down up up left left left"
    };

    public static int Count(string output, string text) { return Regex.Matches(output, Regex.Escape(text)).Count; }

    /// <summary>Each part is found after the one before it.</summary>
    public static void InOrder(string output, params string[] parts)
    {
        int at = 0;
        foreach (string part in parts)
        {
            int found = output.IndexOf(part, at, StringComparison.Ordinal);
            Assert.True(found >= 0, "missing, in order: " + part);
            at = found + part.Length;
        }
    }
}
