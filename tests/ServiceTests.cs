using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

/// <summary>A small HTTP server on 127.0.0.1 (a free port) for the game's downloads: path to reply, 404 otherwise,
/// no reply at all while Hang; stopped on Dispose.</summary>
sealed class LocalServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    public readonly Dictionary<string, string> Files = new Dictionary<string, string>();
    public readonly List<string> Hits = new List<string>();
    public bool Hang;
    public readonly int Port;

    public LocalServer()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
        listener.Start();
        Task.Run(Serve);
    }

    public string Url(string path) { return "http://127.0.0.1:" + Port + path; }

    public string HostMap(params string[] hosts) { return "PUZZLE_HOST_MAP=" + string.Join(",", hosts.Select(h => h + "=127.0.0.1:" + Port)); }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext c;
            try { c = await listener.GetContextAsync(); } catch (Exception) { return; }
            lock (Hits) Hits.Add(c.Request.Url.AbsolutePath);
            if (Hang) continue;
            string text;
            lock (Files) Files.TryGetValue(c.Request.Url.AbsolutePath, out text);
            c.Response.StatusCode = text == null ? 404 : 200;
            if (text != null) await c.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(text));
            c.Response.Close();
        }
    }

    public void Dispose() { listener.Close(); }
}

/// <summary>Jobs 1-3 and 22-24 through the host: boot and caches, remote config, level-pack update, notifications,
/// analytics, share.</summary>
public class ServiceTests
{
    const string RemotePath = "/minder/level/RemoteConfig.json";
    const string NewLevelMan = "manMain(Clone) (-83.2, 586.4)";
    const string ShippedLevelMan = "manMain(Clone) (0, 420)";

    /// <summary>The shipped classic1 levels with its third level first: the "new" pack.</summary>
    internal static string NewClassic1()
    {
        string[] lines = File.ReadAllLines(Path.Combine(HostRun.RepoRoot, "Assets/Resources/data/CLASSIC/classic1.txt"));
        return string.Join("\n", new[] { lines[2], lines[1], lines[0], lines[3], lines[4] });
    }

    /// <summary>The shipped gameConfig with CLASSIC section 1 at version 2 and that section's file name.</summary>
    internal static string ConfigWithNewClassic1(string file = "classic1")
    {
        ModeConfigs config = UnityEngine.JsonUtility.FromJson<ModeConfigs>(File.ReadAllText(Path.Combine(HostRun.RepoRoot, "Assets/Resources/data/gameConfig.txt")));
        config.configs[0].levelConfig.sections[0].version = 2;
        config.configs[0].levelConfig.sections[0].file = file;
        return UnityEngine.JsonUtility.ToJson(config);
    }

    static string After(string output, string command)
    {
        int at = output.IndexOf("> " + command + "\n", StringComparison.Ordinal);
        int end = output.IndexOf("\n> ", at + 1, StringComparison.Ordinal);
        return output.Substring(at, (end < 0 ? output.Length : end) - at);
    }

    [Fact]
    public void Job1_AChangedAppVersionClearsTheCachedLevelsAndRemoteConfig()
    {
        using HostRun host = new HostRun();
        host.Run("wait 1");
        string data = Path.Combine(host.DataDir, "data");
        File.WriteAllText(Path.Combine(data, "remote.data"), "{\"coin_default\": 777}");
        Directory.CreateDirectory(Path.Combine(data, "CLASSIC"));
        File.WriteAllText(Path.Combine(data, "CLASSIC", "classic1.data"), NewClassic1());

        string same = host.Run("wait 6", "screen", "click Classic", "wait 1", "screen");
        Assert.Contains("coinTxt: 777", same);
        Assert.Contains(NewLevelMan, same);

        host.Env = "PUZZLE_APP_VERSION=2.0";
        string updated = host.Run("wait 6", "screen", "click Classic", "wait 1", "screen");
        Assert.Contains("[scene] Home", updated);
        Assert.Contains(ShippedLevelMan, updated);
        Assert.False(File.Exists(Path.Combine(data, "remote.data")));
    }

    [Fact]
    public void Job2_TheServedRemoteConfigIsUsedAndCachedAndABadOrLateReplyChangesNothing()
    {
        using LocalServer server = new LocalServer();
        using HostRun host = new HostRun { Env = server.HostMap("api.puzzle-levels.example") };
        string served = "{\"coin_default\": 777, \"galaxy_unlock_coin\": 9}";
        server.Files[RemotePath] = served;
        Assert.Contains("云端数据更新成功", host.Run("wait 6"));
        string cache = Path.Combine(host.DataDir, "data", "remote.data");
        Assert.Equal(served, File.ReadAllText(cache));

        server.Files[RemotePath] = "{\"coin_default\": 5,";
        string bad = host.Run("wait 6", "screen");
        Assert.DoesNotContain("云端数据更新成功", bad);
        Assert.Contains("coinTxt: 777", bad);
        Assert.Equal(served, File.ReadAllText(cache));

        server.Hang = true;
        string late = host.Run("wait 6", "screen");
        Assert.Contains("云端数据更新超时", late);
        Assert.Contains("[scene] Home", late);
        Assert.Contains("coinTxt: 777", late);
    }

    [Fact]
    public void Job3_ANewerSectionIsDownloadedPromotedAndPlayedOnTheNextLoad()
    {
        using LocalServer server = new LocalServer();
        using HostRun host = new HostRun { Env = server.HostMap("api.gameconfig.example", "api.puzzle-levels.example") };
        server.Files["/minder/level/gameConfig.json"] = ConfigWithNewClassic1();
        server.Files["/minder/level/CLASSIC/classic1.txt"] = NewClassic1();
        Assert.Contains("关卡数据更新完成!", host.Run("wait 6"));

        string next = host.Run("wait 6", "click Classic", "wait 1", "screen");
        Assert.Contains(NewLevelMan, next);
        Assert.Single(server.Hits, "/minder/level/CLASSIC/classic1.txt");
    }

    [Fact]
    public void Job22_ADaily9OClockNotificationWhileEnabledClearedOnFocusNoneWhenDisabled()
    {
        using HostRun host = new HostRun();
        string daily = "[notify] repeat id=1 at " + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd") + " 09:00 every 1.00:00:00";
        string run = host.Run("wait 6", "resume", "pause");
        Assert.Contains(daily, run.Substring(0, run.IndexOf("> wait 6", StringComparison.Ordinal)));
        Assert.Contains("[notify] clear", After(run, "resume"));
        Assert.DoesNotContain("[notify] repeat", After(run, "resume"));
        Assert.Contains(daily, After(run, "pause"));

        string off = host.Run("wait 6", "click setup", "wait 1", "click notification", "wait 1", "pause");
        Assert.Contains("[notify] clear", After(off, "click notification"));
        Assert.DoesNotContain("[notify] repeat", off.Substring(off.IndexOf("> click notification", StringComparison.Ordinal)));
        Assert.DoesNotContain("[notify] repeat", host.Run("wait 1", "pause"));
    }

    [Fact]
    public void Job23_TheGamesEventsReachUmengAndFacebookWithTheirParameters()
    {
        using HostRun host = new HostRun();
        string run = host.Run("wait 6", "swipe down", "swipe left", "wait 3", "call DialogWin.next", "wait 2", "click hint", "wait 2",
            "click freeCoin", "wait 1", "call DialogController.ShowDialog ModeUnlock", "wait 1", "call DialogModeUnlock.onUserClose");
        Assert.True(run.IndexOf("[fb] init", StringComparison.Ordinal) < run.IndexOf("[fb] event", StringComparison.Ordinal));
        foreach (string e in new[] {
            "gameplay_levelenter {Mode=CLASSIC, Section=Classic 1, Level=1, State=unlocked}",
            "gameplay_levelcomplete {Mode=CLASSIC, Section=Classic 1, Level=1, State=unlocked, Steps=2, isHint=no}",
            "gameplay_hint {Mode=CLASSIC, Section=Classic 1, Level=2}",
            "gamevalue_coinadd {From=game_video}", "ads_video {from=FREE_COIN, State=success}", "popup_modeunlock {Action=close, Mode=CLASSIC}" })
            Assert.Contains("[umeng] event " + e, run);
        Assert.Contains("[fb] event gameplay_levelcomplete value=0 {Mode=CLASSIC, Section=Classic 1, Level=1, State=unlocked, Steps=2, isHint=no}", run);
        Assert.Contains("[fb] event gamevalue_coincost value=60 {Type=hint, Mode=CLASSIC, Section=Classic 1, Level=2}", run);
        Assert.Contains("[fb] event popup_modeunlock value=0 {Action=close, Mode=CLASSIC}", run);
        Assert.Contains("[umeng] level finish CLASSIC-Classic 1-1", run);
    }

    [Fact]
    public void Job24_AScreenshotAndTheShareImageGoAsJpegsToTheShareIntent()
    {
        using HostRun host = new HostRun();
        string run = host.Run("wait 6", "call ShareManager.captureShare CoinManager hello", "wait 1", "call ShareManager.imageShare hi");
        foreach ((string file, string text) in new[] { ("Screenshot.jpg", "hello"), ("share.jpg", "hi") })
        {
            string part = After(run, file == "share.jpg" ? "call ShareManager.imageShare hi" : "wait 1");
            Assert.Contains("android.net.Uri.parse(\"file://" + Path.Combine(host.DataDir, file) + "\")", part);
            Assert.Contains("android.content.Intent.putExtra(null, \"" + text + "\")", part);
            Assert.Contains("currentActivity.startActivity(android.content.Intent.createChooser())", part);
            byte[] jpeg = File.ReadAllBytes(Path.Combine(host.DataDir, file));
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
        }
    }
}
