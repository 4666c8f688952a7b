/// <summary>
/// Where gained coins came from; the names are sent to analytics as they are.
/// </summary>
public enum CoinAddFrom
{
    game_video,
    level_complete,
    level_complete_video,
    shop_video,
    shop_purchase,
    interval_reward,
    mission_video,
    mission_hint,
    mission_levelcomplete,
    mission_gametime,
    mission_video_complete,
    mission_levelcomplete_total,
    mission_mode_clear_classic,
    mission_mode_clear_box,
    mission_mode_clear_mirror,
    mission_mode_clear_galaxy
}
