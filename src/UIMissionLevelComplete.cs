/*
 * Shows the level-completion mission row. The target count and reward come from remote config,
 * refresh sets the progress text, a bar capped at 1 and which of claim or go is visible, and it
 * reruns on each progress event from the mission. This row has no finish badge; claiming notifies
 * the mission and redraws.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIMissionLevelComplete : MonoBehaviour
{
    public Text descTxt;
    public Text progressTxt;
    public Text rewardTxt;
    public Image progressImg;

    public Button claimBtn;
    public Button goBtn;

    [NonSerialized] private MissionLevelComplete mission;
    private int levelCompleteCountBase;

    void Start()
    {
        mission = (MissionLevelComplete) MissionCenter.Instance.getMission(MissionType.LevelComplete);
        levelCompleteCountBase = RemoteConfig.Instance.mission_levelComplete_levelCount;
        descTxt.text = "Complete " + levelCompleteCountBase + " levels";
        rewardTxt.text = RemoteConfig.Instance.mission_levelComplete_reward + string.Empty;
        refresh();
        // Removed again in OnDestroy so the mission stops calling this row.
        mission.onProgressChange += refresh;
    }

    void OnDestroy()
    {
        mission.onProgressChange -= refresh;
    }
    
    public void onClaim()
    {
        mission.onClaim();
        // Redraws at once so the buttons follow whatever isComplete returns after the claim.
        refresh();
    }
    
    private void refresh()
    {
        progressTxt.text = mission.completeLevelCount + "/" + levelCompleteCountBase;
        // For 7 of 5 levels the bar is full while the text shows 7/5.
        progressImg.fillAmount = mission.completeLevelCount >=levelCompleteCountBase ? 1 : (float)mission.completeLevelCount / levelCompleteCountBase;
        claimBtn.gameObject.SetActive(mission.isComplete());
        goBtn.gameObject.SetActive(!mission.isComplete());
    }
}
