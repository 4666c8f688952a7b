/*
 * Offers a rewarded video ad. The button is enabled and restyled while AdsManager reports a video
 * ready, and disabled once a video completes. Awake sets the first state and subscribes to the
 * load and complete events; OnDestroy unsubscribes, so the shared AdsManager keeps no handler on a
 * destroyed button. A click logs an "ads_video" event with the source and readiness, and shows the
 * video only if one is ready.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ButtonRewardVideo : ButtonBase
{
    public VideoFrom from;

    /// <summary>
    /// imgs pairs index by index with spON and spOFF, and txt with colorON and colorOFF, so each
    /// sprite and colour array must be at least as long as the array it serves.
    /// </summary>
    public Image[] imgs;
    public Sprite[] spON;
    public Sprite[] spOFF;
    public Text[] txt;
    public Color[] colorON;
    public Color[] colorOFF;

    Button btn;

    void Awake()
    {
        btn = GetComponent<Button>();

        setBtnStatus(AdsManager.Instance.isRewardVideoReady());

        AdsManager.Instance.onRewardVideoComplete += onRewardVideoComplete;
        AdsManager.Instance.onRewardVideoLoaded += onRewardVideoLoaded;
    }

    void OnDestroy()
    {
        AdsManager.Instance.onRewardVideoComplete -= onRewardVideoComplete;
        AdsManager.Instance.onRewardVideoLoaded -= onRewardVideoLoaded;
    }

    public override void OnClick()
    {
        Dictionary<string, object> para = new Dictionary<string, object>();
        para.Add("from", from.ToString());
        para.Add("State", AdsManager.Instance.isRewardVideoReady() ? "success" : "fail");
        // When no video is ready, the event also records why: "nonetwork" if the device is
        // offline, otherwise the last load-failure reason kept by AdMobController.
        if (!AdsManager.Instance.isRewardVideoReady())
        {
            para.Add("Reason",
                Application.internetReachability == NetworkReachability.NotReachable
                    ? "nonetwork"
                    : AdMobController.instance.rewardVideoLoadFailReason);
        }

        AnalyticsImp.LogAppEvent("ads_video", para);
        
        
        // With no video ready the click only logs the event, and the button is left as it is.
        if (AdsManager.Instance.isRewardVideoReady())
        {
            AdsManager.Instance.showRewardVideo(from.ToString());
        }
    }

    void onRewardVideoComplete(string from)
    {
        setBtnStatus(false);
    }

    void onRewardVideoLoaded()
    {
        setBtnStatus(true);
    }

    void setBtnStatus(bool interactable)
    {
        btn.interactable = interactable;

        for (int i = 0; i < imgs.Length; i++)
        {
            imgs[i].overrideSprite = interactable ? spON[i] : spOFF[i];
        }

        for (int i = 0; i < txt.Length; i++)
        {
            txt[i].color = interactable ? colorON[i] : colorOFF[i];
        }
    }
}
