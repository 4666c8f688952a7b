/*
 * Mirror version of the mode-clear mission, supplying the mode, reward amount and coin source to
 * the base class.
 */
using UnityEngine;

public class MissionMirrorModeClear : MissionClassicModeClear
{
    public MissionMirrorModeClear() : base()
    {

    }

    public override GameMode getGameMode()
    {
        return GameMode.MIRROR;
    }

    public override int getReward()
    {
        return RemoteConfig.Instance.mission_mirror_clear_reward;
    }

    public override CoinAddFrom getCoinAddFrom()
    {
        return CoinAddFrom.mission_mode_clear_mirror;
    }
}
