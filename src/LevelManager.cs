/*
 * Holds the current mode, section and level as static state and drives a play session from start
 * to finish. playGame records last-play progress and loads the mode's scene. levelComplete, given
 * the step count, persists progress through PrefManager, unlocks the next section or mode and sets
 * the chapter-animation flag. playNext then reads that flag and the section layout to pick the
 * next level or go back to the level screen. Star ratings compare stepUsed with leastSteps, so
 * both must be set for the current level before getLevelStar or getStarStep is read.
 */
using System;
using System.Collections.Generic;

public class LevelManager {

    /// <summary>
    /// The getters below read these static fields directly, so set mode, section and level before
    /// calling playGame.
    /// </summary>
    public static GameMode mode = GameMode.CLASSIC;

    /// <summary>
    /// Section id, matched against the Section.id values in the mode's level config.
    /// </summary>
    public static String section;

    /// <summary>
    /// Zero-based index within the section; the analytics name adds 1.
    /// </summary>
    public static int level;

    public static int stepUsed;

    /// <summary>
    /// Reference step count for the level; both star thresholds are multiples of it.
    /// </summary>
    public static int leastSteps;

    public LevelManager() {
    }

    public static void playGame()
    {
        // The first play while interstitials are invalid marks them valid and stamps
        // lastInterstitialShowTime with the current time.
        if (!AdsManager.Instance.isInterstitialValid)
        {
            AdsManager.Instance.isInterstitialValid = true;
            AdsManager.Instance.lastInterstitialShowTime = Util.GetCurrentTime();
        }

        // Last play only moves forward: replaying a level at or below the highest passed index
        // leaves it alone. With nothing passed the stored value is -1, so level 0 qualifies.
        if (level > PrefManager.getPassedLevel(mode, section))
        {
            PrefManager.setLastPlay(mode, section, level);
        }
        Umeng.GA.StartLevel(getAnalyticsLevelName());
        SceneHelper.PlayGameByMode(mode);
    }

    public static void reloadLevel()
    {
        // Modes other than these four get no reload.
        if(mode == GameMode.CLASSIC || mode == GameMode.MIRROR || mode == GameMode.SOKOBAN || mode == GameMode.GALAXY)
        {
            GameControllerNormal.Instance.onReloadLevel();
        }
    }

    public static LevelInfo getLevel()
    {
        // Callers get the clone rather than the object DataManager returned.
        return DataManager.getLevelInfo(mode, section, level).clone();
    }

    public static LevelConfig getLevelConfig()
    {
        return DataManager.getLevelConfig(mode);
    }

    public static Section getSection()
    {
        return DataManager.getSection(mode, section);
    }

    public static void levelComplete(int stepUsed)
    {
        Umeng.GA.FinishLevel(getAnalyticsLevelName());
        LevelManager.stepUsed = stepUsed;
        // Progress, counters and unlocks change only the first time a level beyond the highest
        // passed index is cleared. Replays still update stepUsed, analytics and the ads calls.
        if (level > PrefManager.getPassedLevel(mode, section))
        {
            PrefManager.setPassedLevel(mode, section, level);
            PrefManager.setAllCompleteLevel(PrefManager.getAllCompleteLevel() + 1);
            MissionCenter.Instance.onLevelComplete();

            //整个模式完成
            if (DataManager.getPassedLevelCount(mode) >= DataManager.getTotalLevelCount(mode))
            {
                // Tested before the section check, so finishing the last level of the whole mode
                // marks it cleared instead of taking the chapter branch.
                PrefManager.setModeCleared(mode);
                PrefManager.setSectionAnim(mode, true);
            }
            //一章完成
            else if(level + 1 >= getSection().levelCount) 
            {
                //章节动画
                PrefManager.setSectionAnim(mode, true);

                // Example: finishing the last level of section index 1 stores unlock index 2, and
                // if a section 2 exists, last play becomes its level 0.
                int currentSectionIndex = DataManager.getSectionIndex(mode, section);
                PrefManager.setUnlockSection(mode, currentSectionIndex + 1);

                //修改last play信息为下一章节
                List<Section> sections = DataManager.getLevelConfig(mode).sections;
                if (currentSectionIndex < sections.Count - 1)
                {
                    PrefManager.setLastPlay(mode, sections[currentSectionIndex + 1].id, 0);
                }
            }
            else
            {
                //修改last play信息为下一关卡
                PrefManager.setLastPlay(mode, section, level + 1);
            }

            // Classic progress unlocks SOKOBAN once its passed-level count reaches the remotely
            // configured threshold. A mode that is already unlocked is skipped.
            if(mode == GameMode.CLASSIC && !PrefManager.isModeUnlocked(GameMode.SOKOBAN) && DataManager.getPassedLevelCount(mode) >= RemoteConfig.Instance.box_unlock_levels)
            {
                PrefManager.setModeUnlocked(GameMode.SOKOBAN);
            }
        }
        // Runs on every completion, replays included.
        AdsManager.Instance.loadInterstitial();
        AdsManager.Instance.showBanner();
    }

    public static void playNext()
    {
        // This local shadows the static field, which is why the static one is written as
        // LevelManager.section below.
        Section section = getSection();
        int sectionLevelCount = section.levelCount;
        // level is advanced before the check and stays past the end when the level screen is
        // loaded. Example: with 10 levels, finishing index 9 gives 10, which leaves the section.
        level++;
        if(level >= sectionLevelCount)
        {
            // When levelComplete set the chapter-animation flag, control goes back to the level
            // screen instead of straight into the next section.
            if (PrefManager.getSectionAnim(mode))
            {
                //返回到章节动画
                SceneHelper.load(SceneHelper.Scene.Level);
            }
            else
            {
                int sectionIndex = DataManager.getSectionIndex(mode, LevelManager.section);
                LevelConfig config = getLevelConfig();
                if (sectionIndex < config.sections.Count - 1)
                {
                    sectionIndex++;
                    LevelManager.section = config.sections[sectionIndex].id;
                    level = 0;
                    playGame();
                }
                else//主页
                {
                    SceneHelper.load(SceneHelper.Scene.Level);
                }
            }
            
        }
        else
        {
            playGame();
        }
    }

    public static int[] getStarStep()
    {
        // Thresholds are truncated: leastSteps 7 gives {8, 11} from 8.4 and 11.2.
        return new int[] { (int)(leastSteps * 1.2f), (int)(leastSteps * 1.6f) };
    }

    public static int getLevelStar()
    {
        int starCount = 1;
        // Uses the exact ratio rather than the truncated steps. With leastSteps 7: stepUsed 8
        // gives 1.14 and 3 stars, 9 gives 1.29 and 2 stars, 12 gives 1.71 and 1 star. A leastSteps
        // of 0 gives infinity or NaN, which yields 1 star.
        if((float)stepUsed / (float)leastSteps <= 1.2f)
        {
            starCount = 3;
        }
        else if((float)stepUsed / (float)leastSteps <= 1.6f)
        {
            starCount = 2;
        }

        return starCount;
    }

    public static string getModeName()
    {
        return mode.ToString();
    }

    private static string getAnalyticsLevelName()
    {
        // Example: level index 2 in CLASSIC yields CLASSIC-<section name>-3. The start and finish
        // events use the same name.
        return mode + "-" + DataManager.getSection(mode, section).name + "-" + (level + 1);
    }
}
