/*
 * Tunable values for ads, coin rewards, daily missions, cumulative level rewards and mode unlocks,
 * with defaults in the field initializers. init must run before Instance is read. It parses the
 * cached remote config JSON when that file exists and otherwise uses the defaults.
 */
using System.IO;
using UnityEngine;

public class RemoteConfig
{
    public static RemoteConfig Instance;

    //插页广告
    #region 插页广告
    public float interstitial_pause_interval = 60;

    public int interstitial_level_interval = 5;

    /// <summary>
    /// AdsManager requires this many completed levels before showing interstitials or banners, and
    /// loads interstitials one level earlier.
    /// </summary>
    public int interstitial_level_show = 5;

    public float interstitial_time_interval = 120;
    #endregion

    //看广告获取金币
    #region 看广告获取金币
    public int levelpass_show_reward_interval = 3;

    public int levelpass_reward_count = 50;

    public int coin_default = 120;

    public int[] coin_levelpass_add = new int[] { 5, 6, 8 };

    public float coin_levelpass_section_factor = 1.2f;

    public int interval_reward_time = 4;

    public int[] interval_reward = new int[] { 30, 40, 50 };
    #endregion

    //每日任务
    #region  每日任务

    //关卡通关
    public int mission_levelComplete_levelCount = 10;
    public int mission_levelComplete_reward = 10;

    //提示
    public int mission_hint_count = 5;
    public int mission_hint_reward = 60;

    //游戏分钟
    public int mission_gameTime_length = 5;
    public int mission_gameTime_reward = 30;

    //视频
    public int mission_video_count = 5;
    public int mission_video_reward = 90;
    #endregion

    //关卡通关
    #region 关卡累积通关
    public int[] levelCompleteTotal_num = new int[] { 30, 60, 100, 200, 400 };
    public int[] levelCompleteTotal_reward = new int[] { 30, 70, 120, 240, 500 };
    #endregion

    //通关模式
    #region 通关新模式
    public int mission_classic_clear_reward = 120;
    public int mission_mirror_clear_reward = 180;
    public int mission_box_clear_reward = 120;
    public int mission_galaxy_clear_reward = 180;

    public int box_unlock_levels = 7;

    public int galaxy_unlock_coin = 600;

    public int mirror_unlock_coin = 400;



    #endregion

    

    public RemoteConfig()
    {
    }

    /// <summary>
    /// Reads synchronously on the calling thread and replaces Instance on each call.
    /// </summary>
    public static void init()
    {
        if (File.Exists(PathHelper.CACHE_REMOTE_CONFIG_FILE))
        {
            string json = FileHelper.readAllText(PathHelper.CACHE_REMOTE_CONFIG_FILE);
            Instance = JsonUtility.FromJson<RemoteConfig>(json);
        }
        else
        {
            Instance = new RemoteConfig();
        }
    }
}
