/*
 * Startup scene controller. Awake caps the frame rate, initialises RemoteConfig and creates the
 * persistent prefab. Start then initialises analytics and networking, checks whether this is a new
 * install or an update, and fetches the remote config unless the device is offline. complete
 * starts missions and ads, then leaves the scene: a new user goes straight into the first classic
 * level, anyone else goes to Home. complete is reached either offline, from the download callback,
 * or from the 3-second timeout; a callback that arrives after the timeout does not call it again.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;



public class LoadingController : BaseController
{
    /// <summary>
    /// 释放不销毁物体
    /// </summary>
    public GameObject dontDestoryOnload;

    private bool isTimeout = false;

    private bool isNewUser = false;

    void Awake()
    {
        // 设置帧率
        Application.targetFrameRate = 60;

        RemoteConfig.init();

        Instantiate(dontDestoryOnload);
    }


    public override void Start()
    {
        base.Start();

        AnalyticsImp.init();

        NetManager.Instance.work();

        // Has to run before complete, because it sets isNewUser, which complete reads.
        checkClientUpdate();

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            complete();
        }
        else
        {
            // 云端数据请求
            Invoke("timeout", 3f);

            StartCoroutine(NetManager.loadUrl(
                "http://api.puzzle-levels.example/minder/level/RemoteConfig.json",
                result =>
                {
                    if (result != null)
                    {
                        try
                        {
                            // Parsing happens before caching, so a response that fails to parse is
                            // neither applied nor written to disk; any exception here is swallowed
                            // and loading continues.
                            RemoteConfig.Instance = JsonUtility.FromJson<RemoteConfig>(result);
                            FileHelper.WriteAllText(PathHelper.CACHE_REMOTE_CONFIG_FILE, result);
                            Debug.LogError("云端数据更新成功");
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // Also reached when result is null, so a failed download still finishes
                    // loading if it comes back before the timeout.
                    if (isTimeout) return;

                    complete();
                }
            ));
        }
    }

    void Update()
    {
    }

    private void timeout()
    {
        Debug.LogError("云端数据更新超时");
        
        isTimeout = true;

        complete();
    }

    private void complete()
    {
        // 初始化任务器
        MissionCenter.Instance.init();
        // 加载广告
        AdsManager.Instance.loadInterstitial();
        // 展示banner
        AdsManager.Instance.showBanner();
        // 加载视频广告
        AdsManager.Instance.loadRewardVideo();

        // 转到主页
        if (isNewUser)
        {
            // New users skip Home and start at level 0 of the first classic section.
            LevelManager.mode = GameMode.CLASSIC;
            LevelManager.section = DataManager.getSection(LevelManager.mode, 0).id;
            LevelManager.level = 0;
            LevelManager.playGame();
        }
        else
        {
            SceneHelper.load(SceneHelper.Scene.Home);    
        }
        
    }

    /// <summary>
    /// 客户端更新的相关操作
    /// </summary>
    private void checkClientUpdate()
    {
        // A missing stored version means a new install; a different one means an update, which
        // clears cached files. Both paths then save Application.version, so each check fires once
        // per install or update.
        string version = PlayerPrefs.GetString("version", string.Empty);
        if (version == string.Empty)
        {
            onNewInstall();
            saveClientVersion();
        }
        else if (Application.version != version)
        {
            onClientUpdate();
            saveClientVersion();
        }
    }

    private void saveClientVersion()
    {
        PlayerPrefs.SetString("version", Application.version);
    }

    private void onNewInstall()
    {
        isNewUser = true;
    }

    private void onClientUpdate()
    {
        FileHelper.DeleteAllCacheFiles();
        FileHelper.DeleteRemoteConfigCacheFile();
    }
}
