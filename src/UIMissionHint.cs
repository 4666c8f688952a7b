/*
 * Displays the hint-usage mission. The required hint count and reward come from remote config in
 * Start, refresh draws the count and bar, and it reruns on every progress event from the mission
 * until OnDestroy unsubscribes. Claiming locks the row into its finished look, tells the mission
 * and plays a pop animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIMissionHint : MonoBehaviour
{
    public Text descTxt;
    public Text progressTxt;
    public Text rewardTxt;
    public Image progressImg;

    public Button claimBtn;
    public Button goBtn;

    public GameObject finish;
    public GameObject btnPanel;

    [NonSerialized] private MissionHint mission;
    /// <summary>
    /// Required hint uses, fixed when Start runs.
    /// </summary>
    private int hintCountBase;

    void Start()
    {
        mission = (MissionHint) MissionCenter.Instance.getMission(MissionType.Hint);
        hintCountBase = RemoteConfig.Instance.mission_hint_count;
        descTxt.text = "Use hint for " + hintCountBase + " times";
        rewardTxt.text = RemoteConfig.Instance.mission_hint_reward + string.Empty;
        refresh();
        // Paired with the removal in OnDestroy so a destroyed row is not refreshed.
        mission.onProgressChange += refresh;
    }

    void OnDestroy()
    {
        mission.onProgressChange -= refresh;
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

    private void refresh()
    {
        progressTxt.text = mission.hintCount + "/" + hintCountBase;
        // Full bar from the target upward: 4 hints of 3 shows 1 while the text reads 4/3.
        progressImg.fillAmount = mission.hintCount >= hintCountBase ? 1 : (float)mission.hintCount / hintCountBase;
        if (mission.isClaimed())
        {
            finish.SetActive(true);
            btnPanel.SetActive(false);
        }
        else
        {
            // Claim appears only when isComplete is true, go otherwise; the finish badge is not
            // touched here.
            claimBtn.gameObject.SetActive(mission.isComplete());
            goBtn.gameObject.SetActive(!mission.isComplete());
        }
    }
}
