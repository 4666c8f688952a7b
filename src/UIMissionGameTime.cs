/*
 * Displays the play-time mission. Start reads the mission plus the target minutes and reward from
 * remote config, draws the row, and subscribes refresh to the mission's progress event so the bar
 * updates live; OnDestroy removes it. Claiming shows the finish badge, hides the buttons, notifies
 * the mission and plays a pop animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIMissionGameTime : MonoBehaviour
{
    public Text descTxt;
    public Text progressTxt;
    public Text rewardTxt;
    public Image progressImg;

    public Button claimBtn;
    public Button goBtn;

    public GameObject finish;
    public GameObject btnPanel;

    [NonSerialized] private MissionGameTime mission;
    /// <summary>
    /// Target minutes, read once in Start; later remote config changes do not reach this row.
    /// </summary>
    private int gameTimeBase;

    void Start()
    {
        mission = (MissionGameTime) MissionCenter.Instance.getMission(MissionType.GameTime);
        gameTimeBase = RemoteConfig.Instance.mission_gameTime_length;
        descTxt.text = "Play game for " + gameTimeBase + " min";
        rewardTxt.text = RemoteConfig.Instance.mission_gameTime_reward + string.Empty;
        refresh();
        // Subscribed after the first draw and removed in OnDestroy so the mission does not keep
        // calling a destroyed row.
        mission.onProgressChange += refresh;
    }

    void OnDestroy()
    {
        mission.onProgressChange -= refresh;
    }

    private void refresh()
    {
        progressTxt.text = mission.min + "/" + gameTimeBase;
        // Clamped to a full bar once the target is reached, e.g. 12 of 10 minutes fills it while
        // the text reads 12/10.
        progressImg.fillAmount = mission.min >= gameTimeBase ? 1 : (float)mission.min / gameTimeBase;
        if (mission.isClaimed())
        {
            finish.SetActive(true);
            btnPanel.SetActive(false);
        }
        else
        {
            // This branch leaves finish and btnPanel as they are and only toggles which button is
            // visible.
            claimBtn.gameObject.SetActive(mission.isComplete());
            goBtn.gameObject.SetActive(!mission.isComplete());
        }
    }
    
    public void onClaim()
    {
        finish.SetActive(true);
        btnPanel.SetActive(false);
        mission.onClaim();
        StartCoroutine(showFinshAnim());
    }
    
    IEnumerator showFinshAnim()
    {
        finish.transform.localScale = Vector3.zero;
        finish.transform.DOScale(1.5f, 0.2f);
        yield return new WaitForSeconds(0.2f);
        finish.transform.DOScale(1f, 0.05f);
    }
}
