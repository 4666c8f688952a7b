/*
 * Shows the mission list. Each time it is shown, it resets the scroll to the top and asks the
 * mission centre to refresh. After a mission is claimed, it animates the scroll toward the first
 * completed mission that remains. The back button closes it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 任务列表窗口
/// </summary>
public class DialogMission : Dialog
{
    public ScrollRect scroller;

    protected override void Awake()
    {
        base.Awake();
        MissionCenter.Instance.onMissionClaimed += onMissionClaimed;
    }

    private void OnDestroy()
    {
        MissionCenter.Instance.onMissionClaimed -= onMissionClaimed;
    }

    public override void OnBackPressed()
    {
        Close();
    }

    public override void Show()
    {
        base.Show();
        scroller.verticalNormalizedPosition = 1;

        MissionCenter.Instance.refresh();
    }

    private void onMissionClaimed()
    {
        if (!MissionCenter.Instance.hasCompletedMissions())
        {
            return;
        }

        int firstcomletePos = MissionCenter.Instance.getFirstCompleteMissionPos();
        RectTransform itemRectTran = scroller.content.GetChild(firstcomletePos) as RectTransform;
        float itemY = itemRectTran.anchoredPosition.y;

        // Target scroll offset is the item's negated y minus 960, clamped to between 0 and the
        // content height minus 1920. For example, itemY = -2000 gives 1040.
        float destY = itemY * -1 - 960;
        if (destY < 0)
        {
            destY = 0;
        }

        if (destY > scroller.content.sizeDelta.y - 1920)
        {
            destY = (scroller.content.sizeDelta.y - 1920);
        }

        // The tween moves at 1000 units per second, so a 1040-unit jump takes about 1.04 s.
        DOTween.To(() =>
        {
            return scroller.content.anchoredPosition.y;
        }, (x) =>
        {
            Vector2 tempPos = scroller.content.anchoredPosition;
            tempPos.y = x;
            scroller.content.anchoredPosition = tempPos;
        }, destY, Mathf.Abs(destY - scroller.content.anchoredPosition.y) / 1000f);
    }

}
