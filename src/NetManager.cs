/*
 * Compares a remote level configuration with the local one and downloads the section files that
 * changed. work starts the fetch only when the device has a network. onLevelConfigLoaded parses
 * the JSON, diffs it per mode and per section, writes the server config to a temp file and queues
 * one download per changed section into that mode's temp data directory. onDownloadResult then
 * either deletes the temp directory or has DataManager swap the temp data in, so the swap happens
 * only after the download batch reports success. The static constructor creates the persistent
 * singleton the first time the class is used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetManager : MonoBehaviour
{

    public static NetManager Instance;

    #region init init

    /// <summary>
    /// Runs once, on first access to the type. It creates a GameObject that survives scene loads,
    /// and Instance is set here rather than in Awake.
    /// </summary>
    static NetManager()
    {
        var go = new GameObject("NetManager");
        UnityEngine.GameObject.DontDestroyOnLoad(go);
        Instance = go.AddComponent<NetManager>();
    }

    #endregion

    public void work()
    {
        // When offline, the whole fetch is skipped.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        StartCoroutine(loadUrl("http://api.gameconfig.example/minder/level/gameConfig.json", onLevelConfigLoaded));
    }

    private void onLevelConfigLoaded(string result)
    {
        // loadUrl passes null on a request error, so errors and empty bodies both stop here
        // without touching local data.
        if (result == null || result == String.Empty)
        {
            return;
        }

        ModeConfigs server = JsonUtility.FromJson<ModeConfigs>(result);
        // If local is null, getDiffVersionMode treats every valid server mode as new.
        ModeConfigs local = DataManager.loadModeConfig();

        Dictionary<string, List<Section>> diffModes = getDiffVersionMode(server, local);
        if (diffModes.Count == 0)
        {
            return;
        }

        // Staged to the temp file before any download starts; the regular config is not written
        // here.
        FileHelper.WriteAllText(PathHelper.CACHE_CONFIG_TEMP_FILE, JsonUtility.ToJson(server));

        List<DownloadInfo> infos = new List<DownloadInfo>();
        foreach (KeyValuePair<string, List<Section>> entry in diffModes)
        {
            string mode = entry.Key;
            foreach(var section in entry.Value)
            {
                string dataDir = PathHelper.getCacheTempDataDir(mode);
                // Name is file + version + extension, e.g. file lv1 with version 3 gives lv13 plus
                // the extension, so each version gets its own file.
                string filePath = System.IO.Path.Combine(dataDir, section.file + section.version + PathHelper.CACHE_FILE_EXTENSION);
                // Rejects names that resolve outside the mode's temp directory, such as one
                // containing ../. A single bad entry cancels the whole batch through the failure
                // path.
                if (!isInsideDir(dataDir, filePath))
                {
                    Debug.LogError("invalid section file:" + section.file);
                    onDownloadResult(false);
                    return;
                }
                infos.Add(new DownloadInfo(section.url, filePath));
            }
        }

        DownloadManager.Instance.Download(infos, onDownloadResult);
    }

    private static bool isInsideDir(string dir, string path)
    {
        // GetFullPath resolves . and .. segments, so the prefix test sees the final location. An
        // empty dir stands for the current directory.
        string baseDir = System.IO.Path.GetFullPath(string.IsNullOrEmpty(dir) ? "." : dir);
        string separator = System.IO.Path.DirectorySeparatorChar.ToString();
        // The trailing separator keeps a sibling like /cache/data2 from matching the base
        // /cache/data.
        if (!baseDir.EndsWith(separator))
        {
            baseDir += separator;
        }
        string fullPath = System.IO.Path.GetFullPath(path);
        // Ordinal comparison, so the match is case-sensitive.
        return fullPath.StartsWith(baseDir, StringComparison.Ordinal);
    }

    private void onDownloadResult(bool success)
    {
        if (!success)
        {
            FileHelper.DeleteTempDir();
        }
        else
        {
            DataManager.replaceWithTemp();
        }
    }

    #region download download

    public static IEnumerator loadUrl(string url, Action<string> finish)
    {
        // The coroutine waits on the WWW request. finish receives null on error and the body text
        // otherwise.
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("数据加载失败:url:" + url + "\n error:" + www.error);
            finish(null);
        }
        else
        {
            finish(www.text);
        }
    }

    #endregion

    private Dictionary<string, List<Section>> getDiffVersionMode(ModeConfigs server, ModeConfigs local)
    {
        Dictionary<string, List<Section>> result = new Dictionary<string, List<Section>>();
        // Modes DataManager does not accept are skipped. Each mode may appear only once in
        // server.configs, because Dictionary.Add throws on a repeated key.
        foreach(var serverConfig in server.configs)
        {
            if (!DataManager.isValidMode(serverConfig.mode))
            {
                continue;
            }

            bool hasMode = false;
            if (local != null)
            {
                // Only the first local entry with the same mode is compared.
                foreach (var localConfig in local.configs)
                {
                    if (serverConfig.mode == localConfig.mode)
                    {
                        hasMode = true;
                        List<Section> diffSections = getDiffVersionSections(serverConfig.levelConfig, localConfig.levelConfig);
                        if (diffSections.Count > 0)
                        {
                            result.Add(serverConfig.mode, diffSections);
                        }
                        break;
                    }
                }
            }

            // A mode absent locally, or any mode when local is null, downloads all of its server
            // sections.
            if (!hasMode)
            {
                result.Add(serverConfig.mode, serverConfig.levelConfig.sections);
            }
        }

        return result;
    }

    private List<Section> getDiffVersionSections(LevelConfig serverConfig, LevelConfig localConfig)
    {
        List<Section> result = new List<Section>();
        // A server section counts as changed unless some local section has the same id and
        // version; sections present only locally are ignored. Example: server {a v2, b v1} against
        // local {a v1, b v1} yields [a v2].
        foreach(var section in serverConfig.sections)
        {
            bool isDiff = true;
            foreach(var localSection in localConfig.sections)
            {
                if(section.id == localSection.id && section.version == localSection.version)
                {
                    isDiff = false;
                    break;
                }
            }

            if (isDiff)
            {
                result.Add(section);
            }
        }

        return result;
    }
}
