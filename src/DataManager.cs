/**
 * 数据服务层
 * 
 * 
 * 加载assets/Resources/XXX.TXT
 * 
 * */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// One mode name paired with its levels, as stored in the config JSON.
/// </summary>
[Serializable]
public class ModeConfig
{
    public string mode;
    public LevelConfig levelConfig;
}
/// <summary>
/// Root object that JsonUtility parses the config into; modes with unknown names are removed after
/// parsing.
/// </summary>
[Serializable]
public class ModeConfigs
{
    public List<ModeConfig> configs;
}

public class DataManager
{

    /// <summary>
    /// Parsed once and reused; replaceWithTemp replaces it from a background thread.
    /// </summary>
    private static ModeConfigs config;
    /// <summary>
    /// Returns the cached object when present. Otherwise the first run copies the bundled config
    /// into the cache file and parses that text, and later runs parse the cache file. A null read
    /// returns null and leaves config null, so the next call tries again.
    /// </summary>
    public static ModeConfigs loadModeConfig()
    {
        if (config != null)
        {
            return config;
        }
        string configString = null;

        if (!File.Exists(PathHelper.CACHE_CONFIG_FILE))
        {
            configString = readFromRes(PathHelper.RES_CONFIG_FILE_1);
            FileHelper.WriteAllText(PathHelper.CACHE_CONFIG_FILE, configString);
        }

        if (configString == null)
        {
            configString = FileHelper.readAllText(PathHelper.CACHE_CONFIG_FILE);
        }

        if (configString == null)
        {
            return null;
        }
        config = JsonUtility.FromJson<ModeConfigs>(configString);

        checkModeConfigs(config);
        return config;
    }

    /// <summary>
    /// Work runs on a new thread and this method returns at once. The config file is overwritten
    /// first; then each section whose downloaded temp file exists has its data copied over the
    /// cached data.
    /// </summary>
    public static void replaceWithTemp()
    {
        System.Threading.Thread thread = new System.Threading.Thread(() =>
        {
            string configString = FileHelper.readAllText(PathHelper.CACHE_CONFIG_TEMP_FILE);
            FileHelper.WriteAllText(PathHelper.CACHE_CONFIG_FILE, configString);
            // Checked before it is shared, so the main thread never sees the list being trimmed.
            ModeConfigs newConfig = JsonUtility.FromJson<ModeConfigs>(configString);
            checkModeConfigs(newConfig);
            config = newConfig;

            foreach (ModeConfig modeConfig in config.configs)
            {
                string mode = modeConfig.mode;
                foreach (Section section in modeConfig.levelConfig.sections)
                {
                    // Temp files carry the version in their name and the cached copy does not.
                    // File a at version 2 is read from a2 plus the extension and written to a plus
                    // the extension, which is where getLevelInfo looks. Sections without a temp
                    // file keep their old data.
                    string tempDataFile = Path.Combine(PathHelper.getCacheTempDataDir(mode), section.file + section.version + PathHelper.CACHE_FILE_EXTENSION);
                    if (File.Exists(tempDataFile))
                    {
                        string dataString = FileHelper.readAllText(tempDataFile);
                        string dataFile = Path.Combine(PathHelper.getCacheDataDir(mode), section.file + PathHelper.CACHE_FILE_EXTENSION);
                        FileHelper.WriteAllText(dataFile, dataString);
                    }


                }
            }
            // A new cache forces getLevelInfo to re-read the updated section files. The old one is
            // left as it is, for a getLevelInfo call on the main thread that still holds it.
            levelsCache = new Dictionary<string, List<LevelInfo>>();
            Debug.LogError("关卡数据更新完成!");
        });
        thread.Start();
    }

    /// <summary>
    /// An unknown mode falls back to the first mode's config, which needs at least one entry in
    /// configs.
    /// </summary>
    public static LevelConfig getLevelConfig(GameMode mode)
    {
        loadModeConfig();
        if (config == null)
        {
            return null;
        }
        foreach (ModeConfig modeConfig in config.configs)
        {
            if (modeConfig.mode == mode.ToString())
            {
                return modeConfig.levelConfig;
            }
        }

        return config.configs[0].levelConfig;
    }
    /// <summary>
    /// Levels are parsed per section on first use and keyed by mode and section id, for example
    /// CLASSIC-s1. The cached data file is preferred; without it the bundled resource is read and
    /// written to the cache. An index past the end returns the last level: with 20 levels, 25 gives
    /// index 19.
    /// </summary>
    public static LevelInfo getLevelInfo(GameMode mode, string section, int level)
    {
        string sectionKey = mode.ToString() + "-" + section;
        // Read once into a local, so a swap of levelsCache during this call cannot split the check
        // and the lookup across two dictionaries.
        Dictionary<string, List<LevelInfo>> cache = levelsCache;
        if (!cache.ContainsKey(sectionKey))
        {

            // An unknown section id resolves to the first section of the first mode.
            Section section1 = getSection(mode, section);

            string dataString = string.Empty;
            string dataFile = Path.Combine(PathHelper.getCacheDataDir(mode.ToString()), section1.file + PathHelper.CACHE_FILE_EXTENSION);
            if (File.Exists(dataFile))
            {
                dataString = FileHelper.readAllText(dataFile);
            }
            else
            {
                string resFile = Path.Combine(PathHelper.getResDataDir1(mode.ToString()), section1.file);
                dataString = readFromRes(resFile);
                FileHelper.WriteAllText(dataFile, dataString);
            }

            // Splitting on both \r and \n with empty entries removed treats CRLF and LF alike and
            // skips blank lines, so each remaining line is one level.
            string[] strs = dataString.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            List<LevelInfo> list = new List<LevelInfo>();
            foreach (string str in strs)
            {
                list.Add(LevelInfo.fromString(str, mode));
            }
            cache.Add(sectionKey, list);
        }

        List<LevelInfo> sectionLevels = cache[sectionKey];
        if (level >= sectionLevels.Count)
        {
            return sectionLevels[sectionLevels.Count - 1];
        }
        return sectionLevels[level];
    }

    /// <summary>
    /// A matching mode is indexed directly, so an out-of-range index throws. Only a missing mode
    /// falls back to the first mode's first section.
    /// </summary>
    public static Section getSection(GameMode mode, int orderIndex)
    {
        loadModeConfig();
        if (config == null)
        {
            return null;
        }
        Section section = null;
        foreach (ModeConfig modeConfig in config.configs)
        {
            if (modeConfig.mode == mode.ToString())
            {
                section = modeConfig.levelConfig.sections[orderIndex];
                break;
            }
        }
        if (section == null)
        {

            section = config.configs[0].levelConfig.sections[0];
        }
        return section;

    }

    /// <summary>
    /// An unknown id or unknown mode gives the first section of the first mode in configs, not of
    /// the requested mode.
    /// </summary>
    public static Section getSection(GameMode mode, string id)
    {
        loadModeConfig();
        if (config == null)
        {
            return null;
        }
        Section section = null;
        foreach (ModeConfig modeConfig in config.configs)
        {
            if (modeConfig.mode == mode.ToString())
            {
                foreach (Section sectionItem in modeConfig.levelConfig.sections)
                {
                    if (sectionItem.id == id)
                    {
                        section = sectionItem;
                        break;
                    }
                }
                break;
            }
        }
        if (section == null)
        {

            section = config.configs[0].levelConfig.sections[0];
        }
        return section;

    }

    /// <summary>
    /// 0 is both the first index and the not-found result.
    /// </summary>
    public static int getSectionIndex(GameMode mode, string id)
    {
        loadModeConfig();
        if (config == null)
        {
            return 0;
        }
        foreach (ModeConfig modeConfig in config.configs)
        {
            if (modeConfig.mode == mode.ToString())
            {
                for (int i = 0; i < modeConfig.levelConfig.sections.Count; i++)
                {
                    if (modeConfig.levelConfig.sections[i].id == id)
                    {
                        return i;
                    }
                }
                break;
            }
        }
        return 0;
    }

    private static void checkModeConfigs(ModeConfigs config)
    {
        if (config == null)
        {
            return;
        }
        // Walking backwards keeps RemoveAt from shifting an unvisited entry into the index just
        // checked.
        for (int i = config.configs.Count - 1; i >= 0; i--)
        {
            if (!isValidMode(config.configs[i].mode))
            {
                Debug.LogError("不支持该模式:" + config.configs[i].mode + ",从列表中移除");
                config.configs.RemoveAt(i);
            }
        }
    }

    public static bool isValidMode(string mode)
    {

        try
        {
            // Enum.Parse throws for names not in GameMode, which turns into false. Numeric strings
            // also parse, so they count as valid.
            GameMode gamemode = (GameMode)System.Enum.Parse(typeof(GameMode), mode);
        }
        catch (Exception e)
        {
            return false;
        }
        return true;
    }

    public static GameMode stringToGameMode(string mode)
    {
        // CLASSIC is the result for any name that fails to parse.
        GameMode gamemode = GameMode.CLASSIC;
        try
        {
            gamemode = (GameMode)System.Enum.Parse(typeof(GameMode), mode);
        }
        catch (Exception e)
        {
        }
        return gamemode;
    }

    public static int getTotalLevelCount(GameMode mode)
    {
        int count = 0;
        LevelConfig levelConfig = getLevelConfig(mode);
        if (levelConfig == null)
        {
            return 0;
        }
        foreach (Section section in levelConfig.sections)
        {
            count += section.levelCount;
        }
        return count;
    }

    public static int getPassedLevelCount(GameMode mode)
    {
        int count = 0;
        LevelConfig levelConfig = getLevelConfig(mode);
        if (levelConfig == null)
        {
            return 0;
        }
        foreach (Section section in levelConfig.sections)
        {
            // Adds one per section on top of PrefManager's value: values 4 and 9 for two sections
            // give 15.
            count += PrefManager.getPassedLevel(mode, section.id) + 1;
        }
        return count;
    }

    static string readFromRes(string path)
    {
        // Resources.Load takes a path inside a Resources folder without the extension; the result
        // is the asset's whole text.
        TextAsset obj = Resources.Load<TextAsset>(path);
        return obj.text;
    }



    /// <summary>
    /// Filled lazily by getLevelInfo and never trimmed; entries stay until replaceWithTemp swaps
    /// the dictionary.
    /// </summary>
    static Dictionary<string, List<LevelInfo>> levelsCache = new Dictionary<string, List<LevelInfo>>();

}
