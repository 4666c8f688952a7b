/*
 * Counts watched reward videos per day and pays a reward once per day when a remotely configured
 * count is reached. Progress arrives through the reward-video event subscribed in the constructor.
 */
using System;

public class MissionVideo : IMission
{
    public int videoCount;
    public Action onProgressChange;

    public MissionVideo()
    {
        this.videoCount = PrefManager.getMissionVideoCount(Util.GetCurrentTimeInDays());
        // Each finished reward video calls onVideo; the source string it passes is not used.
        AdsManager.Instance.onRewardVideoComplete += this.onVideo;
    }

    public bool isComplete()
    {
        return isClaimed() == false && videoCount >= RemoteConfig.Instance.mission_video_count;
    }

    public bool isClaimed()
    {
        return PrefManager.isMissionVideoClaimed(Util.GetCurrentTimeInDays());
    }

    public void onVideo(string from = "")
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
        videoCount++;
        PrefManager.setMissionVideoCount(Util.GetCurrentTimeInDays(), videoCount);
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
            PrefManager.setMissionVideoClaimed(day);
            MissionCenter.Instance.onReward(RemoteConfig.Instance.mission_video_reward, CoinAddFrom.mission_video_complete);
            if (isComplete() == false)
            {
                MissionCenter.Instance.onMissionStatusChanged();
            }
        }
    }

    public void refresh()
    {
        // Reloads the current day's count, so a new day starts from its own stored value.
        int now = PrefManager.getMissionVideoCount(Util.GetCurrentTimeInDays());
        if (now != videoCount && onProgressChange != null)
        {
            onProgressChange();
        }
        videoCount = now;
    }
}
