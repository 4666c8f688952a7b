/*
 * Counts hints used per day, keyed by the day number from Util, until a remotely configured target
 * is reached. It then pays a reward once per day.
 */
using System;

public class MissionHint : IMission
{
    public int hintCount;
    public Action onProgressChange;
    public MissionHint()
    {
        // Loads the current day's stored count, so each day starts from its own value.
        this.hintCount = PrefManager.getMissionHintCount(Util.GetCurrentTimeInDays());
    }

    public bool isComplete()
    {
        return isClaimed() == false && hintCount >= RemoteConfig.Instance.mission_hint_count;
    }

    public bool isClaimed()
    {
        return PrefManager.isMissionHintClaimed(Util.GetCurrentTimeInDays());
    }

    public void onHint()
    {
        if (isClaimed())
        {
            return;
        }

        // Counting stops at the target and after the day's reward is claimed.
        bool pre = isComplete();
        if (pre)
        {
            return;
        }
        hintCount++;
        PrefManager.setMissionHintCount(Util.GetCurrentTimeInDays(), hintCount);
        if (pre != isComplete())
        {
            MissionCenter.Instance.onMissionStatusChanged();
        }
        if (onProgressChange != null)
        {
            onProgressChange();
        }
    }

    public void onClaim()
    {
        if (isComplete())
        {
            int day = Util.GetCurrentTimeInDays();
            // The claim is stored per day, which makes isComplete false and notifies the center.
            PrefManager.setMissionHintClaimed(day);
            MissionCenter.Instance.onReward(RemoteConfig.Instance.mission_hint_reward, CoinAddFrom.mission_hint);

            if (isComplete() == false)
            {
                MissionCenter.Instance.onMissionStatusChanged();
            }
        }
    }
    
    public void refresh()
    {
        // Reloads the count for the current day and fires onProgressChange only when the value
        // differs.
        int now = PrefManager.getMissionHintCount(Util.GetCurrentTimeInDays());
        if (hintCount != now && onProgressChange != null)
        {
            onProgressChange();
        }
        hintCount = now;
    }
}
