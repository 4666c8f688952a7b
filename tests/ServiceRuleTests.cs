using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>In-process rules under jobs 1-3: DataManager's caches, fallbacks and promotion, RemoteConfig's partial
/// JSON, NetManager's version diff and file-name check, DownloadManager's retries.</summary>
public class ServiceRuleTests
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

    static object Field(Type type, string name, object target = null) { return type.GetField(name, Any).GetValue(target); }

    static object Call(object target, string name, params object[] args)
    {
        Type type = target as Type ?? target.GetType();
        return type.GetMethod(name, Any).Invoke(target is Type ? null : target, args);
    }

    /// <summary>No cached level data and a fresh DataManager, as on a first install.</summary>
    static void FreshCaches()
    {
        foreach (string dir in new[] { PathHelper.CACHE_DATA_DIRECTORY, PathHelper.CACHE_DATA_TEMP_DIRECTORY })
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        typeof(DataManager).GetField("config", Any).SetValue(null, null);
        ((Dictionary<string, List<LevelInfo>>)Field(typeof(DataManager), "levelsCache")).Clear();
    }

    static ModeConfigs Shipped() { return JsonUtility.FromJson<ModeConfigs>(File.ReadAllText(PathHelper.RES_CONFIG_FILE)); }

    [Fact]
    public void DataManagerCopiesToTheCacheFallsBackAndPromotesTheTempFiles()
    {
        FreshCaches();
        try
        {
            Assert.Equal(2, DataManager.getLevelConfig(GameMode.CLASSIC).sections.Count);
            Assert.True(File.Exists(PathHelper.CACHE_CONFIG_FILE));
            LevelInfo first = DataManager.getLevelInfo(GameMode.CLASSIC, "1", 0);
            string cached = Path.Combine(PathHelper.getCacheDataDir("CLASSIC"), "classic1.data");
            Assert.Equal(File.ReadAllText(Path.Combine(PathHelper.getResDataDir("CLASSIC"), "classic1.txt")), File.ReadAllText(cached));
            Assert.Equal(4, first.mainStart.id);
            Assert.Same(DataManager.getLevelInfo(GameMode.CLASSIC, "1", 4), DataManager.getLevelInfo(GameMode.CLASSIC, "1", 99));
            Assert.Equal("classic1", DataManager.getSection(GameMode.MIRROR, "9").file);
            Assert.Equal(0, DataManager.getSectionIndex(GameMode.CLASSIC, "9"));
            Assert.Equal(1, DataManager.getSectionIndex(GameMode.CLASSIC, "2"));

            FileHelper.WriteAllText(PathHelper.CACHE_CONFIG_TEMP_FILE, ServiceTests.ConfigWithNewClassic1());
            FileHelper.WriteAllText(Path.Combine(PathHelper.getCacheTempDataDir("CLASSIC"), "classic12.data"), ServiceTests.NewClassic1());
            DataManager.replaceWithTemp();
            for (int i = 0; i < 250 && DataManager.getLevelInfo(GameMode.CLASSIC, "1", 0).mainStart.id != 1; i++) Thread.Sleep(20);
            Assert.Equal(1, DataManager.getLevelInfo(GameMode.CLASSIC, "1", 0).mainStart.id);
            Assert.Equal(ServiceTests.NewClassic1(), File.ReadAllText(cached));
            Assert.Equal(2, DataManager.getSection(GameMode.CLASSIC, "1").version);

            ModeConfigs withUnknownMode = Shipped();
            withUnknownMode.configs.Insert(0, new ModeConfig { mode = "FOO", levelConfig = withUnknownMode.configs[1].levelConfig });
            FileHelper.WriteAllText(PathHelper.CACHE_CONFIG_FILE, JsonUtility.ToJson(withUnknownMode));
            typeof(DataManager).GetField("config", Any).SetValue(null, null);
            Assert.Equal(new[] { "CLASSIC", "SOKOBAN", "MIRROR", "GALAXY" }, DataManager.loadModeConfig().configs.Select(c => c.mode));
        }
        finally { FreshCaches(); }
    }

    [Fact]
    public void RemoteConfigTakesTheCachedFieldsAndKeepsTheDefaultsOfTheRest()
    {
        try
        {
            FileHelper.WriteAllText(PathHelper.CACHE_REMOTE_CONFIG_FILE, "{\"coin_default\": 5, \"interval_reward\": [1, 2, 3]}");
            RemoteConfig.init();
            Assert.Equal(5, RemoteConfig.Instance.coin_default);
            Assert.Equal(new[] { 1, 2, 3 }, RemoteConfig.Instance.interval_reward);
            Assert.Equal(400, RemoteConfig.Instance.mirror_unlock_coin);
            Assert.Equal(new[] { 5, 6, 8 }, RemoteConfig.Instance.coin_levelpass_add);
            Assert.Equal(1.2f, RemoteConfig.Instance.coin_levelpass_section_factor);

            FileHelper.DeleteRemoteConfigCacheFile();
            RemoteConfig.init();
            Assert.Equal(120, RemoteConfig.Instance.coin_default);
        }
        finally { FileHelper.DeleteRemoteConfigCacheFile(); RemoteConfig.init(); }
    }

    [Fact]
    public void NetManagerTakesChangedSectionsAndNewModesAndRefusesFileNamesLeavingTheTempFolder()
    {
        FreshCaches();
        try
        {
            ModeConfigs server = JsonUtility.FromJson<ModeConfigs>(ServiceTests.ConfigWithNewClassic1());
            server.configs.Add(new ModeConfig { mode = "FOO", levelConfig = server.configs[1].levelConfig });
            ModeConfigs local = Shipped();
            local.configs.RemoveAll(c => c.mode == "GALAXY");
            var diff = (Dictionary<string, List<Section>>)Call(NetManager.Instance, "getDiffVersionMode", server, local);
            Assert.Equal(new[] { "CLASSIC", "GALAXY" }, diff.Keys);
            Assert.Equal("1", Assert.Single(diff["CLASSIC"]).id);
            Assert.Single(diff["GALAXY"]);

            foreach (string file in new[] { "../../escape", "/tmp/classic1" })
            {
                Call(NetManager.Instance, "onLevelConfigLoaded", ServiceTests.ConfigWithNewClassic1(file));
                Assert.False(Directory.Exists(PathHelper.CACHE_DATA_TEMP_DIRECTORY), file);
                Assert.Null(Field(typeof(DownloadManager), "downloadInfos", DownloadManager.Instance));
            }
        }
        finally { FreshCaches(); }
    }

    [Fact]
    public void DownloadManagerSavesABatchAndRetriesAFailingUrlThreeTimesBeforeFailing()
    {
        using LocalServer server = new LocalServer();
        server.Files["/a.txt"] = "A";
        server.Files["/b.txt"] = "B";
        string dir = Path.Combine(PathHelper.CACHE_DATA_TEMP_DIRECTORY, "rules");
        bool? Download(params string[] paths)
        {
            bool? result = null;
            DownloadManager.Instance.Download(paths.Select(p => new DownloadInfo(server.Url(p), Path.Combine(dir, p.Trim('/')))).ToList(), ok => result = ok);
            for (int i = 0; i < 600 && result == null; i++) Engine.Step();
            return result;
        }
        try
        {
            Assert.True(Download("/a.txt", "/b.txt"));
            Assert.Equal("B", File.ReadAllText(Path.Combine(dir, "b.txt")));

            Assert.False(Download("/a.txt", "/missing.txt"));
            Assert.Equal(4, server.Hits.Count(h => h == "/missing.txt"));
            Assert.True(Download("/b.txt"));                 // a failed batch leaves room for the next
        }
        finally
        {
            typeof(DownloadManager).GetField("downloadInfos", Any).SetValue(DownloadManager.Instance, null);
            ((Dictionary<string, int>)Field(typeof(DownloadManager), "retryCount", DownloadManager.Instance)).Clear();
            FileHelper.DeleteTempDir();
        }
    }
}
