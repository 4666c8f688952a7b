/// <summary>
/// Pays tiered rewards for the total number of levels ever completed, with thresholds and rewards
/// read from two remote arrays indexed by claimCount. For example, with thresholds {10, 50} and a
/// total of 12, the first claim pays reward[0] and moves claimCount to 1, after which completion
/// needs 50. Once claimCount reaches the array length, the mission never completes again.
/// </summary>
public class MissionLevelCompleteTotal : IMission
{
    public int completeLevelTotal;
    public int claimCount;
    public MissionLevelCompleteTotal()
    {
        this.completeLevelTotal = PrefManager.getLevelCompleteTotal();
        this.claimCount = PrefManager.getLevelCompleteTotalClaimcount();
    }

    public bool isComplete()
    {
        // Checked first so that claimCount never indexes past the end of the thresholds array.
        if (isClaimedAll())
        {
            return false;
        }
        return completeLevelTotal >= RemoteConfig.Instance.levelCompleteTotal_num[claimCount];
    }

    public bool isClaimedAll()
    {
        return claimCount >= RemoteConfig.Instance.levelCompleteTotal_num.Length;
    }

    public void onLevelComplete()
    {
        bool pre = isComplete();
        completeLevelTotal++;
        PrefManager.setLevelCompleteTotal(completeLevelTotal);
        if (pre != isComplete())
        {
            MissionCenter.Instance.onMissionStatusChanged();
        }
    }

    public void onClaim()
    {
        if (isComplete())
        {
            MissionCenter.Instance.onReward(RemoteConfig.Instance.levelCompleteTotal_reward[claimCount], CoinAddFrom.mission_levelcomplete_total);
            claimCount++;
            PrefManager.setLevelCompleteTotalClaimcount(this.claimCount);
            if (isComplete() == false)
            {
                MissionCenter.Instance.onMissionStatusChanged();
            }
        }
    }

    public void refresh()
    {
        
    }
}
