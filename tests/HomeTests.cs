/*
 * End-to-end tests that start the host process through HostRun, feed it command scripts of swipes,
 * clicks, waits, key presses and calls, and assert on what it prints. Do, Win and Videos build
 * those scripts, and Screens cuts the output at each "> screen" echo, so s[0] is everything
 * printed before the first screen. One HostRun keeps its data folder across its Run calls. A later
 * Run in the same test therefore starts the game again on the progress the earlier runs saved, and
 * the runs in a test depend on their order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Home, level select, mode unlock, Sokoban unlock, pause, settings and the rate pop-ups, started from the host.</summary>
public class HomeTests
{
    // Least-moves solutions: Classic 1-1 ... 2-2 and Mirror 1-1 ... 1-5.
    static readonly string[] Mirror = { "right left down", "up right right down", "right down up left up", "right down down up up right", "right up up up left left down" };

    // The first classic level with its guide, won.
    const string First = "swipe down;swipe left;wait 2;click guideTap;click guideTap";

    /// <summary>
    /// Presses next on the win dialog through a call, then waits for the next level to load.
    /// </summary>
    const string Next = "call DialogWin.next;wait 2";

    /// <summary>
    /// Win("right down") gives "swipe right", "swipe down", "wait 2", "call DialogWin.next", "wait
    /// 2".
    /// </summary>
    static IEnumerable<string> Win(string moves)
    {
        return moves.Split(' ').Select(d => "swipe " + d).Append("wait 2").Concat(Next.Split(';'));
    }

    /// <summary>
    /// A string part is split at ';' and any other part must already be an
    /// IEnumerable&lt;string&gt;, or the cast throws. Do("wait 6", Win("down")) gives "wait 6",
    /// "swipe down", "wait 2" and the two Next commands.
    /// </summary>
    static string[] Do(params object[] parts)
    {
        return parts.SelectMany(p => p is string s ? s.Split(';') : (IEnumerable<string>)p).ToArray();
    }

    /// <summary>
    /// Videos(2) gives "click freeCoin", "wait 0.5", "click freeCoin", "wait 0.5", "wait 3".
    /// </summary>
    static IEnumerable<string> Videos(int count)
    {
        return Enumerable.Repeat(new[] { "click freeCoin", "wait 0.5" }, count).SelectMany(v => v).Append("wait 3");
    }

    // The output cut at each "screen": [i] is the i-th screen and what followed it.
    static string[] Screens(string output) { return output.Split("> screen"); }

    /// <summary>
    /// Leaves a level for Home through the pause dialog.
    /// </summary>
    const string ToHome = "click pause;wait 1;click home;wait 2";

    [Fact]
    public void HomeShowsLocksPagesAndEntersModesOnTheLastPlayedPage()
    {
        using HostRun host = new HostRun();
        // The first classic level is won and the game returns Home before the pages are shown;
        // s[3] comes from clicking the locked Mirror page and s[4] from taking its video try.
        string[] s = Screens(host.Run(Do("wait 6", First, ToHome, "screen;click right;wait 1;click right;wait 1;screen",
            "click Mirror;wait 1;screen;click video;wait 3;screen")));
        Assert.Contains("[screen] scene Home", s[1]);
        Assert.Contains("Home/title0: CLASSIC", s[1]);
        Assert.Contains("Home/pager/content/Sokoban/lock [lock]", s[1]);
        Assert.Contains("Home/pager/content/Mirror/lock [locked]", s[1]);
        Assert.Contains("Home/pager/content/Galaxy/lock [locked]", s[1]);
        Assert.Contains("Home/title2: MIRROR", s[2]);
        // Clicking a locked mode opens its unlock dialog rather than the mode.
        Assert.Contains("dialogs: DialogModeUnlock", s[3]);
        Assert.Contains("MainNormal/title: Mirror 1 - 1", s[4]);

        // This second start uses the same saved data, and its first screen shows Home opened on
        // the Mirror page, the one last played.
        s = Screens(host.Run("wait 6", "screen", "click left", "wait 1", "click left", "wait 1", "click Classic", "wait 1", "screen",
            "key Escape", "wait 2", "click right", "wait 1", "call PageView.pageTo 0", "click Classic", "wait 1", "screen"));
        Assert.Contains("Home/title2: MIRROR", s[1]);
        // After the video try, the Mirror lock shows the lockFreeTry state instead of locked.
        Assert.Contains("Home/pager/content/Mirror/lock [lockFreeTry]", s[1]);
        Assert.Contains("Level/title: CLASSIC", s[2]);
        Assert.Contains("Level/title: CLASSIC", s[3]);                  // the page that pageTo shows is the one entered
    }

    [Fact]
    public void LevelSelectShowsProgressStarsFireworksOnceAndThePaywall()
    {
        using HostRun host = new HostRun();
        // This wins classic levels 1 to 5 with their least-move answers, so the level select lands
        // on the finished section with fireworks.
        string output = host.Run(Do("wait 6", First, Next, HostRun.Classic.Skip(1).Take(4).SelectMany(Win), "screen;click back;wait 1;screen"));
        string[] s = Screens(output);
        Assert.Contains("[audio] play firework", s[0]);
        Assert.Contains("Level/title: CLASSIC", s[1]);
        // Five levels with least-move answers at three stars each give 15 stars.
        Assert.Equal(15, HostRun.Count(s[1], "[star]"));
        Assert.Equal(6, HostRun.Count(s[1], "[levelUnlocked]"));
        Assert.Equal(2, HostRun.Count(s[1], "[levelLocked]"));
        Assert.Contains("[screen] scene Home", s[2]);

        // This second start watches ten videos for coins, then wins Mirror levels 1 to 5 before
        // checking the level select.
        output = host.Run(Do("wait 6;click Classic;wait 1;click back;wait 1;click right;wait 1;click right;wait 1",
            "click Mirror;wait 1;click video;wait 3;click gotIt;wait 1", Videos(10), Mirror.SelectMany(Win),
            "screen;click close;wait 2;screen;click Mirror;wait 1;screen;click levelItem[5];wait 1;screen",
            "click close;wait 1;click back;wait 1;click Mirror;wait 1;screen;click levelItem[5];wait 1;click unlock;wait 1;screen"));
        s = Screens(output);
        // The fireworks of the first run are not played again anywhere in this run.
        Assert.DoesNotContain("firework", output);
        // Winning the fifth Mirror level opens DialogModeUnlock2 over the win dialog.
        Assert.Contains("dialogs: DialogWin, DialogModeUnlock2", s[1]);
        Assert.Contains("[screen] scene Home", s[2]);
        Assert.Contains("dialogs: none", s[2]);
        Assert.Contains("Level/title: MIRROR", s[3]);
        // The sixth Mirror level is still locked, and clicking it opens DialogModeUnlock2 again.
        Assert.Contains("levelItem/lock [lock]", s[3]);
        Assert.Contains("dialogs: DialogModeUnlock2", s[4]);
        // Back again, the reused items lock the sixth level alone.
        Assert.Equal(1, HostRun.Count(s[5], "levelItem/lock [lock]"));
        Assert.DoesNotContain("levelItem/lock [lock]", s[6]);
        // After the unlock click the coins read 100 and no level item is locked.
        Assert.Contains("coinTxt: 100", s[6]);
    }

    [Fact]
    public void ModeUnlockSpendsCoinsOrOpensTheShopAndHomeAndTheBoardFollow()
    {
        using HostRun host = new HostRun();
        // Unlocking Mirror without enough coins stacks the shop over the unlock dialog; both are
        // closed, ten videos are watched inside a classic level, and Mirror is then unlocked from
        // the Mission dialog's go button.
        string[] s = Screens(host.Run(Do("wait 6", First, ToHome, "click right;wait 1;click right;wait 1;click Mirror;wait 1",
            "click unlock;wait 1;screen;click close[1];click close;wait 1;click left;wait 1;click left;wait 1",
            "click Classic;wait 1;click levelItem[1];wait 2", Videos(10), "screen",
            "call DialogController.ShowDialog Mission;wait 1;click MirrorModeClear/btnPanel/go;wait 1;click unlock;wait 3;screen")));
        Assert.Contains("dialogs: DialogModeUnlock, DialogShop", s[1]);
        Assert.Contains("coinTxt: 128", s[1]);
        // The ten videos take the coins from 128 to 428.
        Assert.Contains("coinTxt: 428", s[2]);
        Assert.Contains("MainNormal/title: Mirror 1 - 1", s[3]);
        // The coins drop from 428 to 28 across the unlock from the Mission dialog.
        Assert.Contains("coinTxt: 28", s[3]);

        // This second start checks that Home shows Mirror unlocked with the unlock sound, then
        // earns coins with twenty videos and unlocks Galaxy.
        s = Screens(host.Run(Do("wait 6;screen;click Mirror;wait 2;click gotIt", Videos(20), ToHome,
            "click right;wait 1;click Galaxy;wait 1;click unlock;wait 1;screen;wait 3;screen")));
        Assert.Contains("Home/title2: MIRROR", s[1]);
        Assert.DoesNotContain("Mirror/lock", s[1]);
        Assert.Contains("[audio] play mode_unlock", s[1]);
        Assert.DoesNotContain("Galaxy/lock", s[2]);
        Assert.Contains("MainNormal/title: Galaxy 1 - 1", s[3]);
        Assert.Contains("coinTxt: 28", s[3]);
    }

    [Fact]
    public void SokobanUnlocksAfterSevenClassicLevelsWithItsDialogsAndAnimationOnce()
    {
        using HostRun host = new HostRun();
        // The first screen comes from clicking the locked Sokoban page, and the second from its go
        // button, which leads to the classic level select. Classic levels 2 to 7 are then won, the
        // sixth entered from the level select, and go on DialogBoxUnlocked leads Home.
        string[] s = Screens(host.Run(Do("wait 6", First, ToHome, "click right;wait 1;click Sokoban;wait 1;screen;click go;wait 2;screen",
            "click levelItem[1];wait 2", HostRun.Classic.Skip(1).Take(4).SelectMany(Win), "click levelItem[5];wait 2", Win(HostRun.Classic[5]), Win(HostRun.Classic[6]),
            "screen;click go;wait 2;screen;click Sokoban;wait 2;screen")));
        Assert.Contains("dialogs: DialogBoxUnlockDesc", s[1]);
        Assert.Contains("BoxUnlockDesc(Clone)/progress: 1/7", s[1]);
        Assert.Contains("Level/title: CLASSIC", s[2]);
        Assert.Contains("dialogs: DialogBoxUnlocked", s[3]);
        Assert.Contains("[audio] play mode_unlock", s[3]);
        Assert.Contains("Home/title1: SOKOBAN", s[4]);
        Assert.DoesNotContain("Sokoban/lock", s[4]);
        Assert.Contains("MainNormal/title: Box 1 - 1", s[5]);

        // A third start enters Sokoban directly, with no unlock sound or dialog repeated.
        string again = host.Run("wait 6", "click Sokoban", "wait 2", "screen");
        Assert.Contains("MainNormal/title: Box 1 - 1", again);
        Assert.DoesNotContain("mode_unlock", again);
        Assert.DoesNotContain("DialogBoxUnlocked", again);
    }

    [Fact]
    public void PauseLeavesForLevelSelectOrHomeAndTheBackKeyGoesBack()
    {
        using HostRun host = new HostRun();
        // Pause then levels opens the Level scene, and Escape there returns Home. At Home, Escape
        // closes the Mission dialog.
        string[] s = Screens(host.Run(Do("wait 6;click pause;wait 1;click levels;wait 2;screen;key Escape;wait 1;screen",
            "click Classic;wait 2", ToHome, "screen;click mission;wait 1;screen;key Escape;wait 1;screen")));
        Assert.Contains("[screen] scene Level", s[1]);
        Assert.Contains("[screen] scene Home", s[2]);
        Assert.Contains("[screen] scene Home", s[3]);
        Assert.Contains("dialogs: DialogMission", s[4]);
        Assert.Contains("dialogs: none", s[5]);
    }

    [Fact]
    public void SettingsToggleMusicSoundAndNotificationsAndAreKept()
    {
        using HostRun host = new HostRun();
        // The first run turns off music, sound and notifications; the button sound is not played
        // because the sound is already off when the later buttons are clicked.
        string[] s = Screens(host.Run(Do("wait 6", ToHome, "click setup;wait 1;click music;click sound;click notification;screen;click close")));
        Assert.Contains("[audio] bg stop", s[0]);
        Assert.Contains("Setup(Clone)/notification [notificationOff]", s[1]);
        Assert.DoesNotContain("[audio] play button", s[1]);

        // The second start keeps the settings: no background music and no repeating notification
        // at start, until the three switches are turned back on.
        string output = host.Run("wait 6", "click setup", "wait 1", "screen", "click notification", "click sound", "click music");
        s = Screens(output);
        Assert.DoesNotContain("bg start", s[0]);
        Assert.DoesNotContain("[notify] repeat", s[0]);
        Assert.Contains("Setup(Clone)/music [musicOff]", s[1]);
        Assert.Contains("Setup(Clone)/sound [soundOff]", s[1]);
        Assert.Contains("[notify] repeat", s[1]);
        Assert.Contains("[audio] play button", s[1]);
        Assert.Contains("[audio] bg start", s[1]);
    }

    [Fact]
    public void RateUsAndHaveFunFollowFifteenMinutesOfPlay()
    {
        using HostRun host = new HostRun();
        // Replays the first classic level from the level select and takes a screen once it has
        // loaded.
        const string Replay = "click pause;wait 1;click levels;wait 2;click levelItem[0];wait 2;screen";
        // The wait of 900 seconds lies between the two replays, so DialogRateUs shows after the
        // second replay only; clicking rate opens the store page.
        string[] s = Screens(host.Run(Do("wait 6", Replay, "wait 900", Replay, "click rate;wait 1")));
        Assert.Contains("dialogs: none", s[1]);
        Assert.Contains("dialogs: DialogRateUs", s[2]);
        Assert.Contains("[app] open url https://play.google.com/store/apps/details?id=", s[2]);

        // After 906 seconds in this start, entering Classic shows DialogHaveFun; like leads to
        // DialogRateUs, and no closes it.
        s = Screens(host.Run(Do("wait 906;click Classic;wait 2;screen;click like;wait 1;screen;click no;wait 1;screen")));
        Assert.Contains("dialogs: DialogHaveFun", s[1]);
        Assert.Contains("dialogs: DialogRateUs", s[2]);
        Assert.Contains("dialogs: none", s[3]);
    }
}
