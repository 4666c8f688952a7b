/*
 * Sokoban version of the mode-clear mission. The base constructor reads getGameMode, so this
 * override sets the mode; it also supplies its own reward and coin source.
 */
using UnityEngine;

public class MissionBoxModeClear : MissionClassicModeClear
{
    public MissionBoxModeClear() : base()
    {

    }

    public override GameMode getGameMode()
    {
        return GameMode.SOKOBAN;
    }

    public override int getReward()
    {
        return RemoteConfig.Instance.mission_box_clear_reward;
    }

    public override CoinAddFrom getCoinAddFrom()
    {
        return CoinAddFrom.mission_mode_clear_box;
    }
}
