/*
 * Wraps AdMobController with game rules for interstitial, rewarded-video and banner ads. A static
 * constructor builds a persistent GameObject holding the single instance, and its Awake subscribes
 * to AdMobController's callbacks. Those callbacks are passed on to this class's public Actions on
 * the main thread through UnityMainThreadDispatcher. Interstitials and banners are gated by a
 * PlayerPrefs ads-removed flag and a completed-level threshold from RemoteConfig.
 * OnApplicationPause shows an interstitial after a long enough absence, except around a rewarded
 * video.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class AdsManager : MonoBehaviour
{

    /// <summary>
    /// Set by the static constructor after AddComponent returns, so it is still null while Awake
    /// runs.
    /// </summary>
    public static AdsManager Instance;

    public Action<string> onRewardVideoClose;
    public Action<string> onRewardVideoComplete;
    public Action onRewardVideoLoaded;

    public Action onInterstitialClose;

    /// <summary>
    /// Defaults to false. isInterstitialReady needs it true, while showInterstitial checks
    /// AdMobController directly and ignores it.
    /// </summary>
    public bool isInterstitialValid = false;

    /// <summary>
    /// Written with Util.GetCurrentTime each time an interstitial is actually shown.
    /// </summary>
    public int lastInterstitialShowTime;

    /// <summary>
    /// realtimeSinceStartup at the last pause, read on resume to measure how long the app was away.
    /// </summary>
    private float pauseStartTime;


    /// <summary>
    /// Runs once, on first use of any static member such as Instance. AddComponent runs Awake
    /// immediately, and DontDestroyOnLoad keeps the object and its subscriptions across scene
    /// loads.
    /// </summary>
    static AdsManager()
    {
        GameObject gameObject = new GameObject("AdsManager");

        DontDestroyOnLoad(gameObject);

        Instance = gameObject.AddComponent<AdsManager>();//执行Awake
    }

    void Awake()
    {
        AdMobController.instance.onInterstitialClosed += onInterstitialClose1;
        AdMobController.instance.onRewardVideoClose += onRewardVideoClose1;
        AdMobController.instance.onRewardVideoComplete += onRewardVideoComplete1;
        AdMobController.instance.onRewardVideoLoaded += onRewardVideoLoaded1;
    }

    void onDestory()
    {
        AdMobController.instance.onInterstitialClosed -= onInterstitialClose1;
        AdMobController.instance.onRewardVideoClose -= onRewardVideoClose1;
        AdMobController.instance.onRewardVideoComplete -= onRewardVideoComplete1;
        AdMobController.instance.onRewardVideoLoaded -= onRewardVideoLoaded1;
    }


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The flag persists in PlayerPrefs, and the published ADS_REMOVE event tells listeners at
    /// once.
    /// </summary>
    public static void setAdsRemoved()
    {
        PlayerPrefs.SetInt("ads_removed", 1);

        MessageManager.instance.Publish(MessageManager.Event.ADS_REMOVE);
    }

    public static bool isAdsRemoved()
    {
        // Any stored value other than 1 counts as not removed, including the default 0 when the
        // key is missing.
        return PlayerPrefs.GetInt("ads_removed", 0) == 1 ? true : false;
    }

    public bool isInterstitialReady()
    {
        return isInterstitialValid && AdMobController.instance.isInterstitialReady();
    }

    public bool isRewardVideoReady()
    {
        return AdMobController.instance.isRewardVideoReady();
    }

    public void loadInterstitial()
    {
        if (isAdsRemoved())
        {
            Debug.LogError("购买了去广告，不加载插页");
            return;
        }
        if (isInterstitialReady())
        {
            return;
        }
        // Loading starts one level before showing is allowed. With interstitial_level_show 5 and 4
        // levels complete, 4 + 1 < 5 is false, so the ad loads. showInterstitial still refuses
        // because 4 < 5, so the ad is ready once the fifth level is done.
        if (PrefManager.getAllCompleteLevel() + 1 < RemoteConfig.Instance.interstitial_level_show)
        {
            Debug.LogError("未达到关卡要求，不加载插页");
            return;
        }
        AdMobController.instance.loadInterstitial();
    }

    /// <summary>
    /// Rewarded videos ignore the ads-removed flag and the level gate; only an already loaded video
    /// skips the request.
    /// </summary>
    public void loadRewardVideo()
    {
        if (isRewardVideoReady())
        {
            return;
        }
        AdMobController.instance.loadRewardedVideo();
    }

    /// <summary>
    /// Returns true only when the ad was shown. The ads-removed and level-gate exits log no
    /// analytics event, while an unready ad logs a failed one.
    /// </summary>
    public bool showInterstitial(InterstitialFrom from = InterstitialFrom.levelFinish, string condition = "")
    {
        //如果玩家将购买了去广告，则不显示
        if (isAdsRemoved())
        {
            return false;
        }
        //关卡通过数未达到要求
        if (PrefManager.getAllCompleteLevel() < RemoteConfig.Instance.interstitial_level_show)
        {
            return false;
        }
        if(AdMobController.instance.isInterstitialReady())
        {
            lastInterstitialShowTime = Util.GetCurrentTime();
            SoundManager.Instance.bgPause();
            AdMobController.instance.showInterstitial();
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("From", from.ToString());
            dict.Add("Condition", condition);
            dict.Add("State", "success");
            AnalyticsImp.LogAppEvent("ads_interstitial", dict);
            return true;
        }
        else
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("From", from.ToString());
            dict.Add("Condition", condition);
            dict.Add("State", "failed");
            // Reports nonetwork when offline; otherwise the last load-failure reason from
            // AdMobController is sent.
            dict.Add("Reason", Application.internetReachability == NetworkReachability.NotReachable ? "nonetwork" : AdMobController.instance.interstitialLoadFailReasion);
            AnalyticsImp.LogAppEvent("ads_interstitial", dict);
        }
        return false;
    }

    /// <summary>
    /// videoFrom is kept so the close and complete callbacks report the caller's source. Music
    /// resumes in onRewardVideoClose1.
    /// </summary>
    public bool showRewardVideo(string from)
    {
        if(AdMobController.instance.isRewardVideoReady())
        {
            SoundManager.Instance.bgPause();
            this.videoFrom = from;
            AdMobController.instance.showRewardVideo();
            // Marks the video as in progress, so the app pause that the video causes does not lead
            // to a wake-up interstitial.
            unPauseFromVideo = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Banners share the interstitial level threshold.
    /// </summary>
    public void showBanner()
    {
        if (isAdsRemoved())
        {
            return;
        }
        if (PrefManager.getAllCompleteLevel() < RemoteConfig.Instance.interstitial_level_show)
        {
            return;
        }
        AdMobController.instance.showBanner();
    }

    public void removeBanner()
    {
        AdMobController.instance.removeBanner();
    }

    void onInterstitialClose1()
    {
        // The callback can come off the Unity thread, so the handler and the sound call are
        // queued to the main thread.
        UnityMainThreadDispatcher.EnqueueAction(()=>{
            if(onInterstitialClose != null)
                onInterstitialClose();
            SoundManager.Instance.bgResume();
        });
    }

    /// <summary>
    /// True from showing a rewarded video until 3 seconds after it closes; while true,
    /// OnApplicationPause ignores both pause and resume.
    /// </summary>
    bool unPauseFromVideo;


    string videoFrom;

    /// <summary>
    /// Set by the completion callback and consumed by the close callback, so the reward is
    /// delivered only when the video closes.
    /// </summary>
    bool rewarded = false;
    void onRewardVideoClose1()
    {
        // The 3-second delay keeps the flag set while the app resumes from the video, so that
        // resume neither measures a pause nor shows an interstitial.
        TimerUtil.Schedule(this, 3, () =>
        {
            unPauseFromVideo = false;
        });
        UnityMainThreadDispatcher.EnqueueAction(()=>{
            if (onRewardVideoClose != null)
                onRewardVideoClose(videoFrom);
SoundManager.Instance.bgResume();
        });
        // Completion is reported after close, and only if onRewardVideoComplete1 ran first.
        // Resetting the flag means one completion pays once.
        if(rewarded)
        {
            rewarded = false;
             if (onRewardVideoComplete != null)
            {
                UnityMainThreadDispatcher.EnqueueAction(()=>{
                    onRewardVideoComplete(videoFrom);
                });
             }
        }
   }

    /// <summary>
    /// The mediation argument is unused; only the flags change here.
    /// </summary>
    void onRewardVideoComplete1(string mediation)
    {
        unPauseFromVideo = true;
        rewarded = true;
    }


    void onRewardVideoLoaded1()
    {
        if(onRewardVideoLoaded != null)
        {
            UnityMainThreadDispatcher.EnqueueAction(()=>{
                
            onRewardVideoLoaded();});
        }
    }

    public void OnApplicationPause(bool pause)
    {
        if(!unPauseFromVideo)
        {
            if (pause)
            {
                pauseStartTime = Time.realtimeSinceStartup;

            }
            else
            {
                float pauseTime = Time.realtimeSinceStartup - pauseStartTime;

                // Example: with interstitial_pause_interval 60, a 75-second absence shows an
                // interstitial tagged wakeup 0.5 seconds after resuming, while 40 seconds shows
                // nothing. showInterstitial still applies its own gates.
                if (pauseTime >= RemoteConfig.Instance.interstitial_pause_interval)
                {
                    TimerUtil.Schedule(this, 0.5f, () =>
                    {
                        showInterstitial(InterstitialFrom.wakeup);
                    });

                }

            }
        }


    }
}
