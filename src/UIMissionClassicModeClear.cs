/*
 * Drives one mission row for clearing levels in a game mode. Start fetches the mission through the
 * overridable getMission, shows its reward and calls refresh, which sets the progress text, the
 * fill bar and whether the finish badge, claim button or go button is visible. Claiming switches
 * the row to its finished state, notifies the mission and plays a pop-in animation. Go publishes a
 * mode-change message unless both the mode and the scene already match, then closes the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIMissionClassicModeClear : MonoBehaviour
{
    public Text progressTxt;
    public Text rewardTxt;
    public Image progressImg;

    public Button claimBtn;
    public Button goBtn;

    public GameObject finish;
    public GameObject btnPanel;
    public DialogMission dialog;

    /// <summary>
    /// Not serialized, so only Start sets it; onClaim, onGo and refresh all assume Start has run.
    /// </summary>
    [NonSerialized] private MissionClassicModeClear mission;

    void Start()
    {
        mission = getMission();
        rewardTxt.text = mission.getReward() + string.Empty;
        refresh();
    }

    public void onClaim()
    {
        finish.SetActive(true);
        btnPanel.SetActive(false);
        progressTxt.text = "complete";
        mission.onClaim();
        StartCoroutine(showFinshAnim());
    }

    IEnumerator showFinshAnim()
    {
        // Grows from zero to 1.5 over 0.2 s, waits that long, then settles to 1 over 0.05 s,
        // giving an overshoot pop.
        finish.transform.localScale = Vector3.zero;
        finish.transform.DOScale(1.5f, 0.2f);
        yield return new WaitForSeconds(0.2f);
        finish.transform.DOScale(1f, 0.05f);
    }

    public void onGo()
    {
        if (mission.getGameMode() != LevelManager.mode)
        {
            MessageManager.instance.Publish(MessageManager.Event.MISSION_MODE_GO, mission.getGameMode());
        }
        else
        {
            var targetScene = SceneManager.GetActiveScene().name;
            var levelScene = SceneHelper.getGameScene(mission.getGameMode()).ToString();
            // Even with the right mode set, the message is still sent when the active scene is not
            // that mode's game scene; if both match, nothing is sent but the dialog still closes.
            if (targetScene != levelScene)
            {
                MessageManager.instance.Publish(MessageManager.Event.MISSION_MODE_GO, mission.getGameMode());
            }
        }
        dialog.Close();
    }

    private void refresh()
    {
        progressTxt.text = mission.passedLevel + "/" + mission.totalLevel;
        // The cast keeps 3 of 10 at 0.3 rather than 0; a zero totalLevel gives NaN or infinity.
        progressImg.fillAmount = (float)mission.passedLevel / mission.totalLevel;
        if (mission.isClaimed())
        {
            finish.SetActive(true);
            btnPanel.SetActive(false);
            progressTxt.text = "complete";
        }
        else
        {
            finish.SetActive(false);
            btnPanel.SetActive(true);
            // isCleared only changes the text; which button shows is decided separately by
            // isComplete.
            if (mission.isCleared())
            {
                progressTxt.text = "complete";
            }
            claimBtn.gameObject.SetActive(mission.isComplete());
            goBtn.gameObject.SetActive(!mission.isComplete());
        }
    }

    protected virtual MissionClassicModeClear getMission()
    {
        return (MissionClassicModeClear) MissionCenter.Instance.getMission(MissionType.ClassicModeClear);
    }
}
