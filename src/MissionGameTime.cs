using System;

/// <summary>
/// Daily play-time mission counting whole minutes, stored under the current day.
/// </summary>
public class MissionGameTime : IMission
{
    public Action onProgressChange;

    public int min;

    public MissionGameTime()
    {
        this.min = PrefManager.getMissionGameTimeLength(Util.GetCurrentTimeInDays());
        startTimer();
    }

    public bool isComplete()
    {
        return isClaimed() == false && min >= RemoteConfig.Instance.mission_gameTime_length;
    }

    public bool isClaimed()
    {
        return PrefManager.isMissionGameTimeClaimed(Util.GetCurrentTimeInDays());
    }

    private void startTimer()
    {
        // One-shot timer on the MissionCenter object; onMinute schedules the next one, so counting
        // goes on.
        TimerUtil.Schedule(MissionCenter.Instance, 60f, () => { onMinute(); });
    }

    private void onMinute()
    {
        // Reloads the minutes of the day at tick time, so a session crossing midnight counts
        // into the new day from that day's own count.
        refresh();
        if (isClaimed())
        {
            startTimer();
            return;
        }

        bool pre = isComplete();
        // After completion or claim the timer keeps going without counting, so the next day is
        // counted again.
        if (pre)
        {
            startTimer();
            return;
        }
        min++;
        PrefManager.setMissionGameTimeLength(Util.GetCurrentTimeInDays(), min);
        if (pre != isComplete())
        {
            MissionCenter.Instance.onMissionStatusChanged();
        }
        if (onProgressChange != null)
        {
            onProgressChange();
        }
        startTimer();
    }

    public void onClaim()
    {
        if (isComplete())
        {
            int day = Util.GetCurrentTimeInDays();
            PrefManager.setMissionGameTimeClaimed(day);
            MissionCenter.Instance.onReward(RemoteConfig.Instance.mission_gameTime_reward, CoinAddFrom.mission_gametime);
            if (isComplete() == false)
            {
                MissionCenter.Instance.onMissionStatusChanged();
            }
        }
    }

    public void refresh()
    {
        int now = PrefManager.getMissionGameTimeLength(Util.GetCurrentTimeInDays());
        if (min != now && onProgressChange != null)
        {
            onProgressChange();
        }
        min = now;
    }
}
