/*
 * Runs whole sessions through a HostRun, each a scripted list of commands, and checks the printed
 * output: screen dumps, [iap] and [ads] lines, and value=... {From=...} lines for the coins each
 * source pays. WinFirst and ToHome are shared openings that the tests extend with Concat. Screens
 * cuts the output at each "> screen", so s[i] is the dump of the i-th screen command. The mission
 * test runs one host twice so its second run sees the first run's progress, and the interval test
 * uses two hosts to try both ways of collecting.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Jobs 10-14 started from the host: coins, shop, reward videos and ads, missions, the interval reward.</summary>
public class EconomyTests
{
    /// <summary>A first start that wins Classic 1-1 and finishes its guide.</summary>
    static readonly string[] WinFirst = { "wait 6", "swipe down", "swipe left", "wait 3", "click guideTap", "click guideTap" };

    /// <summary>A first start that leaves the first level for Home through the pause dialog.</summary>
    static readonly string[] ToHome = { "wait 6", "click pause", "wait 1", "click home", "wait 2" };

    /// <summary>What each "screen" printed, in order.</summary>
    static string[] Screens(string output) { return output.Split("> screen").Skip(1).ToArray(); }

    [Fact]
    public void CoinsFlyInCountUpAndCountDownOnSpending()
    {
        using HostRun host = new HostRun();
        // After the win, the +5 is still flying at 1.5 s and the counter holds 120; 3 s later it
        // reads 128. The next level's hint costs 60: after 0.5 s the counter is mid-count,
        // strictly between 68 and 128, and a second later it reads 68.
        string[] s = Screens(host.Run("wait 6", "screen", "swipe down", "swipe left", "wait 1.5", "screen", "wait 3", "screen",
            "call DialogWin.next", "wait 2", "click hint", "wait 0.5", "screen", "wait 1", "screen"));
        Assert.Contains("coinTxt: 120", s[0]);
        Assert.Contains("coinAddTxt(Clone)/value: +5", s[1]);
        Assert.Contains("coinTxt: 120", s[1]);
        Assert.Contains("coinTxt: 128", s[2]);
        int halfway = int.Parse(Regex.Match(s[3], @"coinTxt: (\d+)").Groups[1].Value);
        Assert.InRange(halfway, 69, 127);
        Assert.Contains("coinTxt: 68", s[4]);
    }

    [Fact]
    public void ShopBuysUnpaidRestoresNothingAndItsVideoPaysThirtyAndCloses()
    {
        using HostRun host = new HostRun();
        // Both purchases come back unpaid and restore finds none, so the shop stays open at 120
        // coins; its video then pays 30 and closes the shop, leaving 150.
        string output = host.Run(ToHome.Concat(new[] { "click shop", "wait 1", "click buy0", "click noAds", "click restore", "wait 1", "screen",
            "click shop(Clone)/video", "wait 3", "screen" }).ToArray());
        string[] s = Screens(output);
        Assert.Contains("[iap] purchase coins_300: unpaid", output);
        Assert.Contains("[iap] purchase remove_ads: unpaid", output);
        Assert.Contains("[iap] restore: 0 purchases", output);
        Assert.Contains("dialogs: DialogShop", s[0]);
        Assert.Contains("coinTxt: 120", s[0]);
        Assert.Contains("dialogs: none", s[1]);
        Assert.Contains("coinTxt: 150", s[1]);
    }

    [Fact]
    public void RewardVideosPayTheirOwnSourceAndInterstitialsKeepTheirGates()
    {
        using HostRun host = new HostRun();
        // The remote config in the host's data folder starts interstitials at the second win,
        // shows them every second win and sets a time interval of 100000, so the level gate
        // decides here.
        Directory.CreateDirectory(Path.Combine(host.DataDir, "data"));
        File.WriteAllText(Path.Combine(host.DataDir, "data", "remote.data"),
            "{\"interstitial_level_show\":2,\"interstitial_level_interval\":2,\"interstitial_time_interval\":100000}");
        // Level 1 pays a game video from freeCoin, level 2 is won with four swipes and level 3
        // with five plus its level-complete video; two 61 s pauses follow, and freeCoin is clicked
        // during the second one.
        string output = host.Run(WinFirst.Concat(new[] { "click freeCoin", "call DialogWin.next", "wait 2",
            "swipe left", "swipe left", "swipe right", "swipe right", "wait 3", "call DialogWin.next", "wait 2",
            "swipe down", "swipe down", "swipe up", "swipe up", "swipe right", "wait 3", "click win(Clone)/video", "wait 2", "screen",
            "pause", "wait 61", "resume", "wait 1", "pause", "wait 61", "click freeCoin", "resume", "wait 2", "screen" }).ToArray());
        // Two game videos pay 30 each and one level-complete video pays 50; the later screens show
        // Classic 1-4 and 254 coins.
        Assert.Equal(2, HostRun.Count(output, "value=30 {From=game_video}"));
        Assert.Equal(1, HostRun.Count(output, "value=50 {From=level_complete_video}"));
        // The music comes back after each of the three videos and two interstitials.
        Assert.Equal(new[] { 5, 5 }, new[] { "pause", "resume" }.Select(a => HostRun.Count(output, "[audio] bg " + a)));
        string[] s = Screens(output);
        Assert.Contains("title: Classic 1 - 4", s[0]);
        Assert.Contains("coinTxt: 254", s[1]);

        // Splitting at each next puts level 1's win in levels[0], level 2's in levels[1], and
        // level 3 with the pauses in levels[2]. The first win shows no ads, and the second shows
        // one interstitial and the banner.
        string[] levels = output.Split("> call DialogWin.next");
        Assert.DoesNotContain("[ads] interstitial shown", levels[0]);
        Assert.DoesNotContain("[ads] banner shown", levels[0]);
        Assert.Equal(1, HostRun.Count(levels[1], "[ads] interstitial shown"));
        Assert.Contains("[ads] banner shown", levels[1]);
        // In levels[2] nothing shows before the first pause, the plain 61 s pause shows a wake-up
        // interstitial, and the pause in which freeCoin played a video shows none.
        string[] pauses = levels[2].Split("> pause");
        Assert.DoesNotContain("[ads] interstitial shown", pauses[0]);
        Assert.Contains("{From=wakeup, Condition=, State=success}", pauses[1]);
        Assert.DoesNotContain("[ads] interstitial shown", pauses[2]);
    }

    [Fact]
    public void MissionsShowProgressPayOnceShowTheBadgeAndGoToAMode()
    {
        using HostRun host = new HostRun();
        // The 60 s wait after moving on counts one minute for GameTime, and the single win shows
        // on the level and classic cards. Mirror's go button opens its unlock dialog at 400 coins,
        // and watching that dialog's video starts Mirror 1-1.
        string first = host.Run(WinFirst.Concat(new[] { "call DialogWin.next", "wait 60", "click mission", "wait 1",
            "screen", "click MirrorModeClear/btnPanel/go", "wait 1", "screen", "click ModeUnlock(Clone)/video", "wait 2", "screen" }).ToArray());
        string[] s = Screens(first);
        foreach (string card in new[] { "LevelComplete/progressTxt: 1/10", "GameTime/progressTxt: 1/5", "Hint/progressTxt: 0/5",
            "Video/progressTxt: 0/5", "LevelCompleteTotal/progressTxt: 1/30", "ClassicModeClear/progressTxt: 1/8",
            "BoxModeClear/progressTxt: 0/3", "MirrorModeClear/progressTxt: 0/6", "GalaxyModeClear/progressTxt: 0/6" })
            Assert.Contains(card, s[0]);
        Assert.Contains("dialogs: DialogModeUnlock", s[1]);
        Assert.Contains("ModeUnlock(Clone)/coin: 400", s[1]);
        Assert.Contains("title: Mirror 1 - 1", s[2]);

        // The second run on the same host starts on Home without a badge. Its Video card already
        // reads 1/5 from the unlock video of the first run, and four go clicks each pay 30 and
        // bring it to 5/5 with the claim button and the badge.
        string second = host.Run("wait 6", "screen", "click mission", "wait 1", "screen", "click Video/btnPanel/go", "wait 0.5",
            "click Video/btnPanel/go", "wait 0.5", "click Video/btnPanel/go", "wait 0.5", "click Video/btnPanel/go", "wait 1", "screen",
            "click Video/btnPanel/claim", "wait 2", "screen", "click Video/btnPanel/claim", "click mission", "wait 1",
            "click GalaxyModeClear/btnPanel/go", "wait 1", "screen");
        s = Screens(second);
        Assert.DoesNotContain("mission/badge", s[0]);
        Assert.Contains("Video/progressTxt: 1/5", s[1]);
        Assert.Contains("Video/progressTxt: 5/5", s[2]);
        Assert.Contains("Video/btnPanel/claim", s[2]);
        Assert.Contains("Home/mission/badge [badge]", s[2]);
        Assert.Equal(4, HostRun.Count(second, "value=30 {From=mission_video}"));
        // One claim pays 90 and clears the badge. The second claim click finds the button gone,
        // and Galaxy's go button opens its unlock dialog while staying on Home.
        Assert.Equal(1, HostRun.Count(second, "value=90 {From=mission_video_complete}"));
        Assert.DoesNotContain("mission/badge", s[3]);
        Assert.Contains("coinTxt: 338", s[3]);
        Assert.Contains("no active object Video/btnPanel/claim", second);
        Assert.Contains("dialogs: DialogModeUnlock", s[4]);
        Assert.Contains("[screen] scene Home", s[4]);
    }

    [Fact]
    public void IntervalRewardIsReadyThenClaimedOrDoubledAndCountsDownAgain()
    {
        using HostRun host = new HostRun();
        // The reward is ready on Home. box0 is clicked, then box1 a second later; only box1 shows
        // a value, and that is the value paid. Claiming starts a four-hour count-down, at 03:59:58
        // two seconds later and 03:59:56 after two more, and the button then refuses clicks.
        string output = host.Run(ToHome.Concat(new[] { "screen", "click intervalReward", "click box0", "wait 1", "click box1", "wait 2", "screen",
            "click claim", "wait 2", "screen", "wait 2", "screen", "click intervalReward" }).ToArray());
        string[] s = Screens(output);
        Assert.Contains("intervalReward/top [topUnlock]", s[0]);
        Assert.DoesNotContain("box0/reward/value", s[1]);
        string drawn = Regex.Match(s[1], @"box1/reward/value: (\d+)").Groups[1].Value;
        Assert.Contains("value=" + drawn + " {From=interval_reward}", output);
        Assert.Contains("intervalReward/countDownTxt: 03:59:58", s[2]);
        Assert.Contains("intervalReward/top [topLock]", s[2]);
        Assert.Contains("intervalReward/countDownTxt: 03:59:56", s[3]);
        Assert.Contains("Home/intervalReward is not interactable", output);

        using HostRun other = new HostRun();
        // A fresh host doubles instead: it pays twice the shown double/value, and the same
        // four-hour count-down starts.
        output = other.Run(ToHome.Concat(new[] { "click intervalReward", "wait 1", "click box2", "wait 2", "screen", "click double", "wait 2", "screen" }).ToArray());
        s = Screens(output);
        int value = int.Parse(Regex.Match(s[0], @"double/value: (\d+)").Groups[1].Value);
        Assert.Contains("value=" + 2 * value + " {From=interval_reward}", output);
        Assert.Contains("intervalReward/countDownTxt: 03:59:58", s[1]);
    }
}
