/*
 * Galaxy version of the mode-clear mission, supplying the mode, reward amount and coin source to
 * the base class.
 */
using UnityEngine;

public class MissionGalaxyModeClear : MissionClassicModeClear
{
    public MissionGalaxyModeClear() : base()
    {

    }

    public override GameMode getGameMode()
    {
        return GameMode.GALAXY;
    }

    public override int getReward()
    {
        return RemoteConfig.Instance.mission_galaxy_clear_reward;
    }

    public override CoinAddFrom getCoinAddFrom()
    {
        return CoinAddFrom.mission_mode_clear_galaxy;
    }
}
