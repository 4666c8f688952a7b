/// <summary>
/// Tracks whether every level of one game mode has been passed and pays a one-time reward when
/// claimed. The constructor reads the mode from the virtual getGameMode, so subclasses change only
/// the mode, reward and coin source. Passed and total counts are reloaded from DataManager only in
/// onModeLevelPassed, and the claimed flag is stored per mode in PrefManager.
/// </summary>
public class MissionClassicModeClear : IMission
{
    public int totalLevel;
    public int passedLevel;
    private GameMode mode;
    public MissionClassicModeClear()
    {
        this.mode = getGameMode();
        passedLevel = DataManager.getPassedLevelCount(mode);
        totalLevel = DataManager.getTotalLevelCount(mode);
    }

    public bool isComplete()
    {
        // Complete when not yet claimed and either the mode is flagged as cleared or the passed
        // count reaches the total.
        return isClaimed() == false && (isCleared() || passedLevel >= totalLevel);
    }

    public bool isClaimed()
    {
        return PrefManager.isModeClearClaimed(this.mode);
    }

    public bool isCleared()
    {
        return PrefManager.isModeCleared(this.mode);
    }

    public void onModeLevelPassed()
    {
        if (isClaimed())
        {
            return;
        }

        // Counts are not reloaded once the mission is complete, so a change is reported only on
        // the step into completion.
        bool pre = isComplete();
        if (pre)
        {
            return;
        }

        passedLevel = DataManager.getPassedLevelCount(mode);
        totalLevel = DataManager.getTotalLevelCount(mode);

        if (pre != isComplete())
        {
            MissionCenter.Instance.onMissionStatusChanged();
        }
    }

    public void onClaim()
    {
        if (isComplete())
        {
            PrefManager.setModeClearClaimed(this.mode);
            MissionCenter.Instance.onReward(getReward(), getCoinAddFrom());
            
            // Setting the claimed flag makes isComplete false, so the center is notified after
            // every successful claim.
            if (isComplete() == false)
            {
                MissionCenter.Instance.onMissionStatusChanged();
            }
        }
    }
    
    /// <summary>
    /// Progress updates only through onModeLevelPassed.
    /// </summary>
    public void refresh()
    {

    }

    public virtual GameMode getGameMode()
    {
        return GameMode.CLASSIC;
    }

    public virtual int getReward()
    {
        return RemoteConfig.Instance.mission_classic_clear_reward;
    }

    public virtual CoinAddFrom getCoinAddFrom()
    {
        return CoinAddFrom.mission_mode_clear_classic;
    }
}
