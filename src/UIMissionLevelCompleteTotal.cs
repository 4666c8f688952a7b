/*
 * Shows a tiered total-levels mission. Remote config supplies parallel arrays of level targets and
 * rewards, and the mission's claimCount picks the current tier. refresh draws that tier's goal,
 * reward and progress, switches to the finished state once every tier is claimed, and lights one
 * star per claimed tier. After a claim it animates the newest star and, if the last tier was just
 * claimed, the finish badge. No progress event is subscribed, so the row updates only in Start and
 * on claim.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIMissionLevelCompleteTotal : MonoBehaviour
{
    public Text descTxt;
    public Text progressTxt;
    public Text rewardTxt;
    public Image progressImg;

    public Button claimBtn;
    public Button goBtn;
    
    public GameObject finish;
    public GameObject btnPanel;
    /// <summary>
    /// One star per tier, indexed up to claimCount-1.
    /// </summary>
    public GameObject[] finishStars;

    [NonSerialized] private MissionLevelCompleteTotal mission;
    /// <summary>
    /// Indexed by tier in step with the reward array.
    /// </summary>
    private int[] levelCompleteTotal_num;
    private int[] levelCompleteTotal_reward;

    void Start()
    {
        mission = (MissionLevelCompleteTotal) MissionCenter.Instance.getMission(MissionType.LevelCompleteTotal);
        levelCompleteTotal_num = RemoteConfig.Instance.levelCompleteTotal_num;
        levelCompleteTotal_reward = RemoteConfig.Instance.levelCompleteTotal_reward;
        refresh();
    }

    public void onClaim()
    {
        mission.onClaim();
        refresh(true);
    }
    
    private void refresh(bool fromClaim = false)
    {
        descTxt.text = "Complete " + levelCompleteTotal_num[getValueIndex()] + " levels";
        rewardTxt.text = levelCompleteTotal_reward[getValueIndex()] + string.Empty;
        progressTxt.text = mission.completeLevelTotal + "/" + levelCompleteTotal_num[getValueIndex()];
        progressImg.fillAmount = mission.completeLevelTotal >= levelCompleteTotal_num[getValueIndex()] ? 1 : (float)mission.completeLevelTotal / levelCompleteTotal_num[getValueIndex()];
        if (mission.isClaimedAll())
        {
            finish.SetActive(true);
            btnPanel.SetActive(false);
            progressTxt.text = "complete";
            // The badge animates only right after a claim, not when the row opens already
            // finished.
            if (fromClaim)
            {
                StartCoroutine(showFinshAnim());
            }
        
        }
        else
        {
            claimBtn.gameObject.SetActive(mission.isComplete());
            goBtn.gameObject.SetActive(!mission.isComplete());
        }
        
        GameObject animObj = null;
        // Stars are only switched on here; with claimCount 2 stars 0 and 1 show, and after a claim
        // only star 1 is animated.
        for (var i = 0; i < mission.claimCount; i++)
        {
            finishStars[i].SetActive(true);
            if (i == (mission.claimCount - 1) && fromClaim)
            {
                animObj = finishStars[i];
            }
        }
        
        if (animObj != null)
        {
            animObj.transform.localScale = Vector3.zero;
            // Pops to twice size in 0.2 s, then back to normal in 0.1 s.
            animObj.transform.DOScale(Vector3.one * 2, 0.2f).OnComplete(() =>
            {
                animObj.transform.DOScale(Vector3.one, 0.1f);
            });
        }
    }

    int getValueIndex()
    {
        // When all tiers are claimed the last tier is shown, e.g. index 2 of three; otherwise
        // claimCount is the next tier, 0 before any claim.
        if (mission.isClaimedAll())
        {
            return levelCompleteTotal_num.Length - 1;
        }
        else
        {
            return mission.claimCount;
        }
    }
    
    IEnumerator showFinshAnim()
    {
        finish.transform.localScale = Vector3.zero;
        finish.transform.DOScale(1.5f, 0.2f);
        yield return new WaitForSeconds(0.2f);
        finish.transform.DOScale(1f, 0.05f);
    }
}
