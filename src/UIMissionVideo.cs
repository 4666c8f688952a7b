/*
 * Shows the watch-video mission row, with target and reward from remote config and live updates
 * from the mission's progress event. It also listens for completed reward videos from the ad
 * manager. Both handlers are removed in OnDestroy. A completed video whose source is the mission
 * grants 30 coins; claiming marks the row finished and notifies the mission, with no animation.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIMissionVideo : MonoBehaviour
{
    public Text descTxt;
    public Text progressTxt;
    public Text rewardTxt;
    public Image progressImg;

    public Button claimBtn;
    public Button goBtn;

    public GameObject finish;
    public GameObject btnPanel;

    [NonSerialized] private MissionVideo mission;
    private int videoCountBase;
    
    void Awake()
    {
        // Subscribed in Awake, before Start sets mission; the handler does not use mission, so an
        // early callback still works.
        AdsManager.Instance.onRewardVideoComplete += onRewardVideoComplete;
    }

    void Start()
    {
        mission = (MissionVideo) MissionCenter.Instance.getMission(MissionType.Video);
        videoCountBase = RemoteConfig.Instance.mission_video_count;
        descTxt.text = "Watch video for " + videoCountBase + " times";
        rewardTxt.text = RemoteConfig.Instance.mission_video_reward + string.Empty;
        refresh();
        mission.onProgressChange += refresh;
    }

    void OnDestroy()
    {
        mission.onProgressChange -= refresh;
        AdsManager.Instance.onRewardVideoComplete -= onRewardVideoComplete;
    }
    
    public void onClaim()
    {
        finish.SetActive(true);
        btnPanel.SetActive(false);
        mission.onClaim();
    }
    
    private void refresh()
    {
        progressTxt.text = mission.videoCount + "/" + videoCountBase;
        // Capped at 1: 5 of 3 videos shows a full bar with the text 5/3.
        progressImg.fillAmount = mission.videoCount >= videoCountBase ? 1 : (float)mission.videoCount / videoCountBase;
        if (mission.isClaimed())
        {
            // The finished look is applied on every refresh once claimed, so a reopened row starts
            // in it.
            finish.SetActive(true);
            btnPanel.SetActive(false);
        }
        else
        {
            claimBtn.gameObject.SetActive(mission.isComplete());
            goBtn.gameObject.SetActive(!mission.isComplete());
        }
    }

    private void onRewardVideoComplete(string from)
    {
        // Compared by enum name, so only videos started from the mission source grant coins; other
        // sources are ignored.
        if (from == VideoFrom.Mission.ToString())
        {
            CoinManager.Instance.increaseCoin(30, CoinAddFrom.mission_video, true);
        } 
    }
}
