/*
 * Static wrapper over Unity PlayerPrefs that gives each persisted setting and progress value a
 * fixed key and a default. Per-mode and per-section keys are built by concatenating the GameMode
 * name with section ids, level numbers and suffixes, so writes and reads must pass the same mode,
 * section and level. Daily mission counters store the day next to the value and reset themselves
 * when read on a different day. Saved data is located only by these key strings, so changing any
 * of them leaves earlier values unread.
 */
using System;
using UnityEngine;

public class PrefManager {
    public PrefManager() {
    }

    //总完成关卡数
    public static void setAllCompleteLevel(int levelCount)
    {
        // LevelManager.levelComplete increments this on a first clear. It is a separate key from
        // LevelCompleteTotal.
        PlayerPrefs.SetInt("AllCompleteLevel", levelCount);
    }

    public static int getAllCompleteLevel()
    {
        return PlayerPrefs.GetInt("AllCompleteLevel", 0);
    }

    // 已通关的关卡数，0开始
    public static void setPassedLevel(GameMode mode, string section, int level)
    {
        // Stores the highest passed level index of the section under a key like
        // CLASSIC-<section>-unlock.
        PlayerPrefs.SetInt(mode + "-" + section + "-unlock", level);
    }

    public static int getPassedLevel(GameMode mode, string section)
    {
        // Returns -1 when nothing is passed, so a test of level > passed lets level 0 through.
        return PlayerPrefs.GetInt(mode + "-" + section + "-unlock", -1);
    }

    //章节已通关
    public static void setSectionClear(GameMode mode, string section)
    {
        PlayerPrefs.SetInt(mode + "-" + section + "-clear", 1);
    }

    public static bool isSectionClear(GameMode mode, String section)
    {
        // Only a stored 1 counts as cleared.
        return PlayerPrefs.GetInt(mode + "-" + section + "-clear", 0) == 1;
    }

    public static void setCoin(int coin)
    {
        PlayerPrefs.SetInt("coin", coin);
    }

    public static int getCoin()
    {
        // Until setCoin has run, the balance is whatever RemoteConfig.Instance.coin_default holds
        // at the time of the read.
        return PlayerPrefs.GetInt("coin", RemoteConfig.Instance.coin_default);
    }

    public static int getIntervalRewardTime()
    {
        return PlayerPrefs.GetInt("intervalReward_time", 0);
    }

    public static void setIntervalRewardTime(int time)
    {
        PlayerPrefs.SetInt("intervalReward_time", time);
    }

    public static void setRateUsCliked()
    {
        // Existing saved values are read under this exact key spelling, so it must stay unchanged.
        PlayerPrefs.SetInt("RateUsCliked", 1);
    }

    public static bool isRateUsClicked()
    {
        return PlayerPrefs.GetInt("RateUsCliked", 0) != 0;
    }

    public static void setLoveItClicked()
    {
        PlayerPrefs.SetInt("LoveItClicked", 1);
    }

    public static bool isLoveItClicked()
    {
        return PlayerPrefs.GetInt("LoveItClicked", 0) != 0;
    }

    //背景音乐开关
    public static void setBgMusiceEnable(bool enable)
    {
        PlayerPrefs.SetInt("BgMusiceEnable", enable ? 1 : 0);
    }

    public static bool isBgMusiceEnable()
    {
        // Music, sound and notifications all read as on when never set.
        return PlayerPrefs.GetInt("BgMusiceEnable", 1) != 0;
    }

    public static void setSoundEnable(bool enable)
    {
        PlayerPrefs.SetInt("SoundEnable", enable ? 1 : 0);
    }

    public static bool isSoundEnable()
    {
        return PlayerPrefs.GetInt("SoundEnable", 1) != 0;
    }

    public static void setNotificationEnable(bool enable)
    {
        PlayerPrefs.SetInt("NotificationEnable", enable ? 1 : 0);
    }

    #region level star

    public static void setLevelStar(GameMode mode, string section, int level, int starCount)
    {
        // The star key has no suffix, e.g. CLASSIC-s1-4, so it cannot collide with the -unlock or
        // -clear keys. Unrated levels read 0.
        PlayerPrefs.SetInt(mode + "-" + section + "-" + level, starCount);
    }

    public static int getLevelStar(GameMode mode, string section, int level)
    {
        return PlayerPrefs.GetInt(mode + "-" + section + "-" + level, 0);
    }
    #endregion

    #region 进度恢复

    public static void setLastPlay(GameMode mode, string section, int level)
    {
        // One string per mode holding section and level joined by a hyphen, e.g. s2-5.
        PlayerPrefs.SetString("last_play_" + mode, section + "-" + level);
    }

    public static void setLastPlayMode(GameMode mode)
    {
        PlayerPrefs.SetString("last_play_mode", mode.ToString());
    }

    public static GameMode getLastPlayMode()
    {
        string mode = PlayerPrefs.GetString("last_play_mode", GameMode.CLASSIC.ToString());
        // Falls back to CLASSIC, and the stored name is turned back into a GameMode by
        // DataManager.stringToGameMode.
        return DataManager.stringToGameMode(mode);
    }

    public static object[] getLastPlay(GameMode mode)
    {
        string sectionLevel = PlayerPrefs.GetString("last_play_" + mode, String.Empty);
        if (sectionLevel == String.Empty)
        {
            // With nothing saved for the mode, returns section "0" and level 0. Callers cast
            // element 0 to string and element 1 to int.
            return new object[2] { "0", 0 };
        }
        string section = sectionLevel.Split('-')[0];
        // Splits at the hyphen and parses the second piece, so s2-5 gives {"s2", 5}.
        int level = int.Parse(sectionLevel.Split('-')[1]);
        return new object[2] { section, level };
    }

    #endregion

    #region 解锁章节

    public static void setUnlockSection(GameMode mode, int sectionIndex)
    {
        // Holds a section index; LevelManager writes the finished section's index plus one. It
        // defaults to 0.
        PlayerPrefs.SetInt("unlock_section_" + mode, sectionIndex);
    }

    public static int getUnlockSection(GameMode mode)
    {
        return PlayerPrefs.GetInt("unlock_section_" + mode, 0);
    }

    public static void setSectionAnim(GameMode mode, bool anim)
    {
        // levelComplete sets this when a section or the whole mode is finished, and playNext reads
        // it to return to the level screen.
        PlayerPrefs.SetInt("section_anim_" + mode, anim ? 1 : 0);
    }

    public static bool getSectionAnim(GameMode mode)
    {
        return PlayerPrefs.GetInt("section_anim_" + mode, 0) == 1;
    }
    #endregion

    public static bool isNotificationEnable()
    {
        return PlayerPrefs.GetInt("NotificationEnable", 1) != 0;
    }

    #region Mission

    public static void setMissionCompleteLevelCount(int day, int count)
    {
        // Day and count are saved together so the getter can tell which day the count belongs to.
        PlayerPrefs.SetInt("MissionCompleteLevelCount_day", day);
        PlayerPrefs.SetInt("MissionCompleteLevelCount", count);
    }

    public static int getMissionCompleteLevelCount(int day)
    {
        // A different day resets the stored count to 0 before returning, so counters restart
        // daily. Example: count 3 saved on day 10 and read on day 11 returns 0 and overwrites the
        // count.
        if (PlayerPrefs.GetInt("MissionCompleteLevelCount_day", 0) != day)
        {
            PlayerPrefs.SetInt("MissionCompleteLevelCount", 0);
            return 0;
        }
        return PlayerPrefs.GetInt("MissionCompleteLevelCount", 0);
    }

    public static void setMissionHintCount(int day, int count)
    {
        PlayerPrefs.SetInt("MissionHintCount_day", day);
        PlayerPrefs.SetInt("MissionHintCount", count);
    }

    public static int getMissionHintCount(int day)
    {
        if (PlayerPrefs.GetInt("MissionHintCount_day", 0) != day)
        {
            PlayerPrefs.SetInt("MissionHintCount", 0);
            return 0;
        }
        return PlayerPrefs.GetInt("MissionHintCount", 0);
    }

    public static bool isMissionHintClaimed(int day)
    {
        // Claim flags store the day of the claim, so a claim holds only for that day. The default
        // 0 equals a day value of 0.
        return PlayerPrefs.GetInt("MissionHintClaimed", 0) == day;
    }

    public static void setMissionHintClaimed(int day)
    {
        PlayerPrefs.SetInt("MissionHintClaimed", day);
    }

    public static void setMissionGameTimeLength(int day, int min)
    {
        PlayerPrefs.SetInt("MissionGameTimeLength_day", day);
        // Uses the same day-keyed reset as the other mission counters.
        PlayerPrefs.SetInt("MissionGameTimeLength", min);
    }

    public static int getMissionGameTimeLength(int day)
    {
        if (PlayerPrefs.GetInt("MissionGameTimeLength_day", 0) != day)
        {
            PlayerPrefs.SetInt("MissionGameTimeLength", 0);
            return 0;
        }

        return PlayerPrefs.GetInt("MissionGameTimeLength", 0);
    }

    public static bool isMissionGameTimeClaimed(int day)
    {
        return PlayerPrefs.GetInt("MissionGameTimeClaimed", 0) == day;
    }

    public static void setMissionGameTimeClaimed(int day)
    {
        PlayerPrefs.SetInt("MissionGameTimeClaimed", day);
    }

    public static void setMissionVideoCount(int day, int count)
    {
        PlayerPrefs.SetInt("MissionVideoCount_day", day);
        PlayerPrefs.SetInt("MissionVideoCount", count);
    }

    public static int getMissionVideoCount(int day)
    {
        if (PlayerPrefs.GetInt("MissionVideoCount_day", 0) != day)
        {
            PlayerPrefs.SetInt("MissionVideoCount", 0);
            return 0;
        }
        return PlayerPrefs.GetInt("MissionVideoCount", 0);
    }

    public static bool isMissionVideoClaimed(int day)
    {
        return PlayerPrefs.GetInt("MissionVideoClaimed", 0) == day;
    }

    public static void setMissionVideoClaimed(int day)
    {
        PlayerPrefs.SetInt("MissionVideoClaimed", day);
    }
    #endregion

    #region 庆祝里程碑 level_complete_made
    //历史总完成关卡数
    public static void setLevelCompleteTotal(int count)
    {
        // A separate key from AllCompleteLevel, which is the one levelComplete increments.
        PlayerPrefs.SetInt("LevelCompleteTotal", count);
    }

    public static int getLevelCompleteTotal()
    {
        return PlayerPrefs.GetInt("LevelCompleteTotal", 0);
    }

    public static void setLevelCompleteTotalClaimcount(int claimCount)
    {
        // Kept under its own key next to LevelCompleteTotal; both default to 0.
        PlayerPrefs.SetInt("LevelCompleteTotalClaimcount", claimCount);
    }

    public static int getLevelCompleteTotalClaimcount()
    {
        return PlayerPrefs.GetInt("LevelCompleteTotalClaimcount", 0);
    }
    #endregion

    #region 模式缩略图
    public static void setModeCleared(GameMode mode)
    {
        // levelComplete sets this once the passed count of the mode reaches its total level count.
        PlayerPrefs.SetInt("ModeCleared_" + mode, 1);
    }

    public static bool isModeCleared(GameMode mode)
    {
        return PlayerPrefs.GetInt("ModeCleared_" + mode, 0) != 0;
    }

    public static void setModeClearClaimed(GameMode mode)
    {
        PlayerPrefs.SetInt("ModeClearClaimed_" + mode, 1);
    }

    public static bool isModeClearClaimed(GameMode mode)
    {
        return PlayerPrefs.GetInt("ModeClearClaimed_" + mode, 0) != 0;
    }

    public static void setModeUnlocked(GameMode mode)
    {
        // levelComplete calls this for SOKOBAN when the classic threshold is reached.
        PlayerPrefs.SetInt("ModeUnlocked_" + mode, 1);
    }

    public static bool isModeUnlocked(GameMode mode)
    {
        // CLASSIC reads as unlocked whatever is stored.
        if(mode == GameMode.CLASSIC)
        {
            return true;
        }
        return PlayerPrefs.GetInt("ModeUnlocked_" + mode, 0) != 0;
    }

    public static void setModeFreeTry(GameMode mode)
    {
        PlayerPrefs.SetInt("ModeFreeTry_" + mode, 1);
    }

    public static bool isModeFreeTry(GameMode mode)
    {
        return PlayerPrefs.GetInt("ModeFreeTry_" + mode, 0) != 0;
    }
    #endregion

    public static void setBoxUnlockShowed()
    {
        PlayerPrefs.SetInt("BoxUnlockShowed", 1);
    }

    public static bool isBoxUnlockShowed()
    {
        return PlayerPrefs.GetInt("BoxUnlockShowed", 0) != 0;
    }

    public static void setUserGuidFinish(GameMode mode)
    {
        PlayerPrefs.SetInt("UserGuidFinish_" + mode, 1);
    }

    public static bool isUserGuidFinish(GameMode mode)
    {
        return PlayerPrefs.GetInt("UserGuidFinish_" + mode, 0) != 0;
    }

    public static void setGalaxyHelpLineVisibility(bool visibility)
    {
        PlayerPrefs.SetInt("GalaxyHelpLineVisibility", visibility ? 1 : 0);
    }

    public static bool getGalaxyHelpLineVisibility()
    {
        // Help lines read as visible until turned off.
        return PlayerPrefs.GetInt("GalaxyHelpLineVisibility", 1) != 0;
    }

    public static void setUserGuidHoleFinish()
    {
        PlayerPrefs.SetInt("UserGuidHoleFinish", 1);
    }

    public static bool isUserGuidHoleFinish()
    {
        return PlayerPrefs.GetInt("UserGuidHoleFinish", 0) != 0;
    }
}
