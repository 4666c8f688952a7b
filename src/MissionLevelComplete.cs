/*
 * Counts completed levels per day and pays a reward each time a remotely configured number is
 * reached. Unlike the other daily missions, it has no claimed flag.
 */
using System;

public class MissionLevelComplete : IMission
{
    public int completeLevelCount;

    public Action onProgressChange;
    public MissionLevelComplete()
    {
        this.completeLevelCount = PrefManager.getMissionCompleteLevelCount(Util.GetCurrentTimeInDays());
    }

    public bool isComplete()
    {
        return completeLevelCount >= RemoteConfig.Instance.mission_levelComplete_levelCount;
    }

    public void onLevelComplete()
    {
        // Counting continues past the target, so extra levels carry over to the next claim.
        bool pre = isComplete();
        completeLevelCount++;
        PrefManager.setMissionCompleteLevelCount(Util.GetCurrentTimeInDays(), completeLevelCount);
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
            // A claim subtracts one target's worth. With a target of 3 and 7 levels, one claim
            // leaves 4, which is still complete, and a second leaves 1. The center is notified
            // only when the count drops below the target.
            completeLevelCount -= RemoteConfig.Instance.mission_levelComplete_levelCount; ;
            PrefManager.setMissionCompleteLevelCount(Util.GetCurrentTimeInDays(),completeLevelCount);
            MissionCenter.Instance.onReward(RemoteConfig.Instance.mission_levelComplete_reward, CoinAddFrom.mission_levelcomplete);
            if (isComplete() == false)
            {
                MissionCenter.Instance.onMissionStatusChanged();
            }
        }
    }

    public void refresh()
    {
        int now = PrefManager.getMissionCompleteLevelCount(Util.GetCurrentTimeInDays());
        if (now != completeLevelCount && onProgressChange != null)
        {
            onProgressChange();
        }
        completeLevelCount = now;
    }
}
