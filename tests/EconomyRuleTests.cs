/*
 * Drives the game's mission, spending, ad and store code directly in this process, on one shared
 * game that Boot resets at the start of each test. Output captures what the code prints to the
 * console, so a test can check the tagged log lines of the ads and store code. Open finds a live
 * dialog under the DialogController. The tests change static state such as RemoteConfig.Instance,
 * the LevelManager fields and StandardPurchasingModule.TestPays. The store test puts its hook back
 * in a finally block so later tests meet an unpaid store.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>In-process rules under jobs 10-14 on the game booted in this process: missions, coin spending, the ad
/// gates, the store's answers.</summary>
public class EconomyRuleTests
{
    /// <summary>The game booted once in this process (a first start, on Classic 1-1), with cleared prefs and default config.</summary>
    static void Boot()
    {
        // Every test calls this first, so each one starts from empty prefs and a fresh config
        // whichever test ran before it on the same booted game.
        TestSetup.BootOnce();
        PlayerPrefs.DeleteAll();
        RemoteConfig.Instance = new RemoteConfig();
    }

    /// <summary>
    /// Swaps Console.Out for a StringWriter while action runs and restores the old writer in
    /// finally, so an exception or failed assertion inside action still gives the console back; the
    /// result is everything action printed.
    /// </summary>
    static string Output(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(old); }
        return output.ToString();
    }

    /// <summary>The open dialog of that type, or null.</summary>
    static T Open<T>() where T : Dialog
    {
        // Inactive dialogs are skipped, so a dialog that was created but closed does not count as
        // open; the first active one found is returned.
        foreach (T dialog in DialogController.instance.GetComponentsInChildren<T>())
            if (dialog != null && dialog.gameObject.activeSelf) return dialog;
        return null;
    }

    [Fact]
    public void MissionsCountToTheGoalPayOnceAndStartAgainEachDay()
    {
        Boot();
        RemoteConfig config = RemoteConfig.Instance;
        config.mission_hint_count = 2;
        config.mission_levelComplete_levelCount = 2;
        config.levelCompleteTotal_num = new[] { 2, 3 };
        config.levelCompleteTotal_reward = new[] { 5, 7 };
        int today = Util.GetCurrentTimeInDays();

        // Yesterday's state (a full hint goal, its claim and seven completed levels) must not
        // carry into today, so new mission objects read zero for today.
        PrefManager.setMissionHintCount(today - 1, 2);
        PrefManager.setMissionHintClaimed(today - 1);
        PrefManager.setMissionCompleteLevelCount(today - 1, 7);
        MissionHint hint = new MissionHint();
        Assert.Equal(0, hint.hintCount);
        Assert.False(hint.isClaimed());
        Assert.Equal(0, new MissionLevelComplete().completeLevelCount);

        // Three hints against a goal of 2 stop at 2, so the count is capped at the goal.
        for (int i = 0; i < 3; i++) hint.onHint();
        Assert.Equal(2, hint.hintCount);
        Assert.True(hint.isComplete());
        int coins = PrefManager.getCoin();
        // Two claims and one more hint pay mission_hint_reward once and leave the mission claimed
        // and no longer complete; a new MissionHint still reads 2, so the count is stored for the
        // day.
        hint.onClaim();
        hint.onClaim();
        hint.onHint();
        Assert.Equal(coins + config.mission_hint_reward, PrefManager.getCoin());
        Assert.True(hint.isClaimed());
        Assert.False(hint.isComplete());
        Assert.Equal(2, new MissionHint().hintCount);

        MissionLevelComplete levels = new MissionLevelComplete();
        // Five completions against a goal of 2: each claim takes 2 off the count and pays once, 5
        // to 3 to 1, and the third claim is refused at 1, so two rewards are paid.
        for (int i = 0; i < 5; i++) levels.onLevelComplete();
        coins = PrefManager.getCoin();
        for (int i = 0; i < 3; i++) levels.onClaim();
        Assert.Equal(1, levels.completeLevelCount);
        Assert.Equal(coins + 2 * config.mission_levelComplete_reward, PrefManager.getCoin());

        // Total completions pay by tiers {2, 3} with rewards {5, 7}: one completion is not enough,
        // two pay 5 once, a third pays 7 once for 12 in all, and then every tier is claimed.
        MissionLevelCompleteTotal total = new MissionLevelCompleteTotal();
        total.onLevelComplete();
        Assert.False(total.isComplete());
        total.onLevelComplete();
        coins = PrefManager.getCoin();
        total.onClaim();
        total.onClaim();
        Assert.Equal(coins + 5, PrefManager.getCoin());
        total.onLevelComplete();
        total.onClaim();
        total.onClaim();
        Assert.Equal(coins + 12, PrefManager.getCoin());
        Assert.True(new MissionLevelCompleteTotal().isClaimedAll());

        // The mirror mission completes only once the mode is marked cleared, and repeated claims
        // pay its reward once.
        MissionMirrorModeClear mirror = new MissionMirrorModeClear();
        Assert.False(mirror.isComplete());
        PrefManager.setModeCleared(GameMode.MIRROR);
        coins = PrefManager.getCoin();
        mirror.onClaim();
        mirror.onClaim();
        Assert.Equal(coins + config.mission_mirror_clear_reward, PrefManager.getCoin());
        Assert.True(new MissionMirrorModeClear().isClaimed());

        // With a one-minute goal, 61 seconds of frame time complete the game-time mission.
        config.mission_gameTime_length = 1;
        MissionGameTime time = (MissionGameTime)MissionCenter.Instance.getMission(MissionType.GameTime);
        time.refresh();
        Engine.Run(61);
        Assert.True(time.isComplete());
        time.onClaim();
        Engine.Run(61);
        PlayerPrefs.DeleteAll();                             // the next day: nothing counted or claimed
        // Resuming after the prefs are cleared restarts the count, so the next 61 seconds give
        // exactly one minute and the 122 seconds before are not counted.
        MissionCenter.Instance.OnApplicationPause(false);
        Engine.Run(61);
        Assert.Equal(1, time.min);
    }

    [Fact]
    public void SpendingIsRefusedWhenShortAndTheCounterCountsDown()
    {
        Boot();
        // The level is chosen through LevelManager before the scene loads, so MainNormal opens on
        // Classic 1-1; the two seconds let it start.
        LevelManager.mode = GameMode.CLASSIC;
        LevelManager.section = "1";
        LevelManager.level = 1;
        Host.Program.Do("scene MainNormal");
        Host.Program.Do("wait 2");

        // At 59 coins, one short of the hint, nothing is taken and the shop opens instead; Close()
        // relies on that, since Open returns null otherwise. At 100 coins the hint costs 60 and
        // leaves 40.
        PrefManager.setCoin(59);
        GameControllerNormal.Instance.onHint();
        Assert.Equal(59, PrefManager.getCoin());
        Open<DialogShop>().Close();
        PrefManager.setCoin(100);
        GameControllerNormal.Instance.onHint();
        Assert.Equal(40, PrefManager.getCoin());
        // The coin counter shows the new total only after its count-down, which gets 1.1 seconds
        // here.
        Engine.Run(1.1f);
        Assert.Equal("40", CoinManager.Instance.coinTxt.text);

        // Unlocking Galaxy by coins needs 600: at 599 nothing is spent or unlocked and the shop
        // opens, while at 600 all the coins go and the mode unlocks.
        DialogModeUnlock unlock = (DialogModeUnlock)DialogController.instance.GetDialog(DialogType.ModeUnlock);
        unlock.mode = GameMode.GALAXY;
        DialogController.instance.ShowDialog(unlock, DialogShow.OVER_CURRENT);
        Engine.Step();
        PrefManager.setCoin(599);
        unlock.onCoinUnlock();
        Assert.Equal(599, PrefManager.getCoin());
        Assert.False(PrefManager.isModeUnlocked(GameMode.GALAXY));
        Assert.NotNull(Open<DialogShop>());
        PrefManager.setCoin(600);
        unlock.onCoinUnlock();
        Assert.Equal(0, PrefManager.getCoin());
        Assert.True(PrefManager.isModeUnlocked(GameMode.GALAXY));
        Engine.Run(2);
    }

    [Fact]
    public void AdsWaitForTheLevelsStayOffWhenRemovedFollowTheWinIntervalAndWakeUp()
    {
        Boot();
        AdsManager ads = AdsManager.Instance;
        // With interstitial_level_show at 3, one completed level lets no interstitial load but two
        // do. Showing still needs three, so at two both calls in both print nothing.
        RemoteConfig.Instance.interstitial_level_show = 3;
        // Starting with no banner and no loaded interstitial makes the loads below the test's own.
        ads.removeBanner();
        ads.isInterstitialValid = false;
        PrefManager.setAllCompleteLevel(1);
        Assert.DoesNotContain("[ads] interstitial loaded", Output(ads.loadInterstitial));
        PrefManager.setAllCompleteLevel(2);
        Assert.Contains("[ads] interstitial loaded", Output(ads.loadInterstitial));
        string shown = "";
        Action both = () => shown += ads.showInterstitial() + " ";
        both += ads.showBanner;
        Assert.DoesNotContain("[ads]", Output(both));
        // At three levels, removed ads still keep both calls quiet; once ads_removed is set back
        // to 0, both show. shown collects showInterstitial's results over the three runs: False,
        // False, True.
        PrefManager.setAllCompleteLevel(3);
        AdsManager.setAdsRemoved();
        Assert.DoesNotContain("[ads]", Output(both));
        PlayerPrefs.SetInt("ads_removed", 0);
        string output = Output(both);
        Assert.Contains("[ads] interstitial shown", output);
        Assert.Contains("[ads] banner shown", output);
        Assert.Equal("False False True ", shown);
        ads.removeBanner();

        LevelManager.mode = GameMode.CLASSIC;
        LevelManager.section = "1";
        LevelManager.level = 1;
        // The level interval of 2 makes every second win due. Setting lastInterstitialShowTime to
        // now means the time condition cannot be what triggers the first shows.
        RemoteConfig.Instance.interstitial_level_interval = 2;
        RemoteConfig.Instance.levelpass_show_reward_interval = 100;
        ads.isInterstitialValid = true;
        ads.lastInterstitialShowTime = Util.GetCurrentTime();
        // Both win counters start at 0, so the second win below is the one the level interval
        // picks.
        DialogWin.showTimes = 0;
        DialogWin.showTimesForVideo = 0;
        // Each call shows the win dialog, runs 3 seconds, closes it and runs 1 more, and returns
        // what was printed.
        Func<string> win = () => Output(() =>
        {
            DialogController.instance.ShowDialog(DialogType.win);
            Engine.Run(3);
            Open<DialogWin>().Close();
            Engine.Run(1);
        });
        // The first win shows nothing and the second is due by level count; before the third, the
        // last show is moved 120 s back, which makes it due by time.
        Assert.DoesNotContain("[ads] interstitial shown", win());
        Assert.Contains("{From=levelFinish, Condition=level, State=success}", win());
        ads.lastInterstitialShowTime = Util.GetCurrentTime() - 120;
        Assert.Contains("{From=levelFinish, Condition=time, State=success}", win());
        // Due, but none loaded: the failure is logged with an empty reason.
        ads.isInterstitialValid = false;
        ads.lastInterstitialShowTime = Util.GetCurrentTime() - 120;
        Assert.Contains("{From=levelFinish, Condition=time, State=failed, Reason=}", win());

        // Pauses the app for the given seconds, starts a reward video meanwhile if asked, then
        // resumes and runs one second.
        Func<float, bool, string> wake = (seconds, video) => Output(() =>
        {
            ads.OnApplicationPause(true);
            Engine.Run(seconds);
            if (video) ads.showRewardVideo(VideoFrom.Shop.ToString());
            ads.OnApplicationPause(false);
            Engine.Run(1);
        });
        // A 59 s pause shows nothing and a 61 s pause shows a wake-up interstitial, but a 61 s
        // pause with a reward video started during it shows none.
        Assert.DoesNotContain("[ads] interstitial shown", wake(59, false));
        Assert.Contains("{From=wakeup, Condition=, State=success}", wake(61, false));
        Assert.DoesNotContain("[ads] interstitial shown", wake(61, true));
    }

    [Fact]
    public void TheStoreAnswersUnpaidAndPaysOnlyWhenATestSaysSo()
    {
        Boot();
        // While unpaid, a coin pack, remove_ads and restore change nothing: coins stay at the
        // starting 120, ads stay on and the shop stays open.
        DialogShop shop = (DialogShop)DialogController.instance.GetDialog(DialogType.shop);
        DialogController.instance.ShowDialog(shop, DialogShow.OVER_CURRENT);
        shop.onBuySingle(0);
        Purchaser.instance.BuyProductID("remove_ads");
        shop.restore();
        Engine.Step();
        Assert.Equal(120, PrefManager.getCoin());
        Assert.False(AdsManager.isAdsRemoved());
        Assert.Same(shop, Open<DialogShop>());

        // TestPays is static and read by the store, so it is reset in finally along with
        // ads_removed, leaving later tests an unpaid store with ads on.
        StandardPurchasingModule.TestPays = true;
        try
        {
            // A paid pack adds items[0].value, and the shop closes within two seconds.
            shop.onBuySingle(0);
            Engine.Run(2);
            Assert.Equal(120 + Purchaser.instance.items[0].value, PrefManager.getCoin());
            Assert.Null(Open<DialogShop>());
            // remove_ads takes effect as soon as BuyProductID returns; after the flag is cleared,
            // restore brings it back from this run's paid purchases.
            Purchaser.instance.BuyProductID("remove_ads");
            Assert.True(AdsManager.isAdsRemoved());
            PlayerPrefs.SetInt("ads_removed", 0);
            Purchaser.instance.RestorePurchases();
            Assert.True(AdsManager.isAdsRemoved());
        }
        finally
        {
            StandardPurchasingModule.TestPays = false;
            PlayerPrefs.SetInt("ads_removed", 0);
        }
    }
}
