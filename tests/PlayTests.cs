/*
 * Host-process tests of play on the shipped levels, each from a first start. Campaign builds the
 * script of such a start, winning the seven classic levels with the answers in HostRun.Classic
 * before going Home through the Sokoban unlock dialog and opening Sokoban. The before and after
 * hooks splice extra commands into chosen levels. The tests check figure positions, step counts,
 * coins, stars and dialogs with HostRun.InOrder, so each expected fragment must appear after the
 * one before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>Jobs 6-9, 17 and 21 through the host, on the shipped levels, from a first start.</summary>
public class PlayTests
{
    // The least-move answers of the shipped classic levels in play order, and of the first Sokoban level.
    const string Box1 = "right down up left up right";

    /// <summary>
    /// Swipes("down left") gives "swipe down", "swipe left", "wait 3", and the wait lets the win
    /// dialog appear.
    /// </summary>
    static IEnumerable<string> Swipes(string dirs)
    {
        return dirs.Split(' ').Select(d => "swipe " + d).Append("wait 3");
    }

    // A first start through the seven classic levels that unlock Sokoban (the first with its guide, the
    // fourth with the hole guide, the sixth from the level select), then Home by the unlock dialog and
    // the first Sokoban level.
    // before(i) runs when classic level i has loaded, after(i) when it is won.
    static string[] Campaign(Func<int, IEnumerable<string>> before = null, Func<int, IEnumerable<string>> after = null)
    {
        // The first start needs time to load before the first level takes swipes.
        var c = new List<string> { "wait 8" };
        for (int i = 0; i < HostRun.Classic.Length; i++)
        {
            // A hook may be missing or may return null for a level it leaves alone, and the ??
            // covers both.
            c.AddRange(before?.Invoke(i) ?? new string[0]);
            // Index 3 is the fourth level, whose hole guide must be dismissed before the swipes.
            if (i == 3) c.Add("click gotIt");
            // The sixth level is entered from the level select by its zero-based item 5.
            if (i == 5) c.AddRange(new[] { "click levelItem[5]", "wait 3" });
            c.AddRange(Swipes(HostRun.Classic[i]));
            // On the first level, the two guide taps come after the answer.
            if (i == 0) c.AddRange(new[] { "click guideTap", "click guideTap" });
            c.AddRange(after?.Invoke(i) ?? new string[0]);
            c.AddRange(new[] { "click next", "wait 3" });
        }
        // After the seventh win, go on the unlock dialog leads Home. There Sokoban is opened and
        // its guide dismissed with gotIt after the screen.
        c.AddRange(new[] { "click go", "wait 3", "click Sokoban", "wait 4", "screen", "click gotIt" });
        return c.ToArray();
    }

    [Fact]
    public void SwipesMoveBothFiguresByTheRulesOfEachModeAndTheGoalOpensTheWinDialog()
    {
        using var host = new HostRun();
        // Level 2 gets a refused swipe right. Level 4 gets two swipes right and a reset. After the
        // campaign, Box 1-1 gets four swipes and a reset, then its answer.
        string classic = host.Run(Campaign(i =>
            i == 1 ? new[] { "swipe right", "screen" }
            : i == 3 ? new[] { "swipe right", "wait 1", "screen", "swipe right", "wait 1", "screen", "click reset", "wait 3" }
            : null).Concat(new[] { "swipe right", "swipe down", "swipe up", "wait 1", "screen", "swipe up", "wait 1", "screen", "click reset", "wait 3" })
            .Concat(Swipes(Box1)).Append("screen").ToArray());
        HostRun.InOrder(classic, "manMain(Clone) (166.4, 420)", "title: Classic 1 - 2", "steps: 0",                  // blocked: no move, no step
            "manMain(Clone) (-83.2, 170.4)", "manSimulation(Clone) (83.2, -336.8)", "title: Classic 1 - 4", "steps: 1",
            "[audio] play hole", "manMain(Clone) (-249.6, 669.6)", "manSimulation(Clone) (83.2, -336.8)", "steps: 2",
            "title: Box 1 - 1", "> swipe up", "manMain(Clone) (0, 420)", "manSimulation(Clone) (-83.2, -503.2)", "box(Clone) (-83.2, -336.8)", "steps: 3",
            "manMain(Clone) (0, 586.4)", "manSimulation(Clone) (-83.2, -503.2)", "box(Clone) (-83.2, -336.8)", "steps: 4",   // the push into the wall refused
            "[audio] play finish", "dialogs: DialogWin", "title: Box 1 - 1", "steps: 6");

        // The second start takes the Mirror video try and wins Mirror 1-1 on the third swipe.
        string mirror = host.Run("wait 8", "click right", "wait 1", "click Mirror", "wait 1", "click video", "wait 5", "click gotIt",
            "swipe right", "wait 1", "screen", "swipe left", "wait 1", "screen", "swipe down", "wait 3", "screen");
        HostRun.InOrder(mirror, "manMain(Clone) (0, 420)", "manSimulation(Clone) (-166.4, -586.4)", "title: Mirror 1 - 1", "steps: 1",
            "manMain(Clone) (-166.4, 420)", "manSimulation(Clone) (0, -586.4)", "steps: 2", "dialogs: DialogWin", "steps: 3");

        // The Galaxy try has two guide dialogs to dismiss, and the two calls print whether the two
        // wrap lights are active after the second move.
        string galaxy = host.Run(new[] { "wait 8", "click right", "wait 1", "click Galaxy", "wait 1", "click video", "wait 5", "click gotIt", "click gotIt",
            "swipe left", "wait 1", "screen", "swipe right", "wait 1", "call GalaxyLight[0].get_isActiveAndEnabled", "call GalaxyLight[1].get_isActiveAndEnabled",
            "click reset", "wait 3" }.Concat(Swipes("right down right")).Append("screen").ToArray());
        // The glow of a wrap goes out after each move.
        HostRun.InOrder(galaxy, "manMain(Clone) (166.4, 420)", "manSimulation(Clone) (0, -420)", "title: Galaxy 1 - 1", "steps: 1",
            "> swipe right", "[host] = False", "[host] = False", "dialogs: DialogWin", "steps: 3");
    }

    [Fact]
    public void UndoPutsBothFiguresAndTheBoxBackOneMoveAndRestartRebuildsTheBoard()
    {
        using var host = new HostRun();
        // On level 2, a swipe left and down is followed by three undos and then a reset. After Box
        // 1-1 is won, six swipes on Box 1-2 are followed by one undo, which must also move the box
        // back.
        string output = host.Run(Campaign(i => i == 1 ? new[] { "swipe left", "swipe down", "wait 1", "screen", "click undo", "wait 1", "screen",
                "click undo", "click undo", "wait 1", "screen", "swipe left", "swipe down", "click reset", "wait 3", "screen" } : null)
            .Concat(Swipes(Box1)).Concat(new[] { "click next", "wait 3", "swipe up", "swipe up", "swipe left", "swipe left", "swipe down", "swipe down",
                "wait 1", "screen", "click undo", "wait 1", "screen" }).ToArray());
        HostRun.InOrder(output, "> swipe down", "manMain(Clone) (0, 253.6)", "manSimulation(Clone) (-166.4, -420)", "steps: 2",
            "> click undo", "manMain(Clone) (0, 420)", "manSimulation(Clone) (-166.4, -253.6)", "steps: 1",
            "> click undo", "manMain(Clone) (166.4, 420)", "manSimulation(Clone) (0, -253.6)", "steps: 0",     // a second undo has nothing to take back
            "> click reset", "manMain(Clone) (166.4, 420)", "manSimulation(Clone) (0, -253.6)", "steps: 0",
            "manMain(Clone) (-83.2, 336.8)", "manSimulation(Clone) (-83.2, -503.2)", "box(Clone) (-83.2, -669.6)", "title: Box 1 - 2", "steps: 6",
            "> click undo", "manMain(Clone) (-83.2, 503.2)", "manSimulation(Clone) (-83.2, -336.8)", "box(Clone) (-83.2, -503.2)", "steps: 5");
    }

    [Fact]
    public void HintCostsSixtyAndOnlyTheSolversNextDirectionIsTakenOrTheShopOpensWhenShort()
    {
        using var host = new HostRun();
        // The refused swipes are open on the board but not the hinted ones.
        Func<int, IEnumerable<string>> hint = i => i == 1 || i == 2 ? new[] { "click hint", "wait 1", "call PrefManager.getCoin", i == 1 ? "swipe up" : "swipe right", "wait 1", "screen" }
            : i == 3 ? new[] { "click hint", "wait 1", "screen", "call PrefManager.getCoin", "click close", "wait 1" } : null;
        // On Box 1-1 a free coin is taken before the hint, whose move is made on the board; the
        // swipe up that follows is refused, since the steps stay at 1.
        string output = host.Run(Campaign(hint).Concat(new[] { "swipe up", "call PrefManager.getCoin", "click freeCoin", "wait 2", "click hint", "wait 1",
            "call PrefManager.getCoin", "screen", "swipe up", "wait 1", "screen" }).Concat(Swipes(Box1)).Append("screen").ToArray());
        HostRun.InOrder(output, "> click hint", "[host] = 68", "> swipe up", "steps: 0", "[audio] play finish",
            "> click hint", "[host] = 16", "> swipe right", "steps: 0", "[audio] play finish",
            "> click hint", "dialogs: DialogShop", "[host] = 24",
            "title: Box 1 - 1", "> click hint", "[host] = 28", "manMain(Clone) (-166.4, 420)", "manSimulation(Clone) (-249.6, -669.6)", "steps: 1", "> swipe up", "steps: 1", "dialogs: DialogWin", "steps: 7");
    }

    /// <summary>
    /// Returns the text from the first occurrence of from up to the next occurrence of to after it.
    /// </summary>
    static string Between(string output, string from, string to)
    {
        int a = output.IndexOf(from, StringComparison.Ordinal);
        return output.Substring(a, output.IndexOf(to, a, StringComparison.Ordinal) - a);
    }

    [Fact]
    public void WinsGiveStarsFromTheStepsKeepTheBestPayNewStarsOnlyAndSaveTheProgress()
    {
        using var host = new HostRun();
        // Prints the stars saved for a level of classic section 1 and the coins.
        string[] stars(int level) => new[] { "call PrefManager.getLevelStar CLASSIC 1 " + level, "call PrefManager.getCoin" };
        // Level 2 is first won in 5 steps, below three stars, and replayed. Level 1 is replayed
        // with a 4-move answer. Level 6 prints the unlocked section. From the sixth level on,
        // Sokoban's unlock is printed after each win.
        string output = host.Run(Campaign(
            i => i == 1 ? Swipes("up left left right right").Append("screen").Concat(stars(1)).Concat(new[] { "click replay", "wait 3" })
                : i == 5 ? new[] { "screen", "call PrefManager.getUnlockSection CLASSIC" } : null,
            i => i == 0 ? new[] { "screen" }.Concat(stars(0)).Concat(new[] { "click replay", "wait 3" }).Concat(Swipes("right left down left")).Concat(stars(0))
                : i == 1 ? stars(1) : i >= 5 ? new[] { "call PrefManager.isModeUnlocked SOKOBAN" } : null));
        // Level 2 in 5 steps, with the thresholds 6 and 4, gives 2 stars and takes the coins from
        // 128 to 134. The 4-step replay gives 3 stars and 136 coins, while the level 1 replay
        // leaves 3 stars and 128 coins.
        HostRun.InOrder(output, "value=5", "value=1", "value=2", "dialogs: DialogWin", "win(Clone)/steps: 2", "star2Step: 3", "star3Step: 2", "[host] = 3", "[host] = 128",
            "> click replay", "[host] = 3", "[host] = 128",
            "win(Clone)/steps: 5", "star2Step: 6", "star3Step: 4", "[host] = 2", "[host] = 134", "> click replay", "value=2", "[host] = 3", "[host] = 136",
            "level start CLASSIC-Classic 1-3", "level start CLASSIC-Classic 1-5", "[scene] Level", "[audio] play firework", "name: Classic 2", "levelItem [levelUnlocked]", "levelItem [levelLocked]",
            "[host] = 1", "level start CLASSIC-Classic 2-1", "value=6", "[host] = False", "level start CLASSIC-Classic 2-2", "[host] = True", "play boxmode_unlock");
        // The level 1 replay adds no coins.
        Assert.DoesNotContain("coinadd", Between(output, "> click replay", "> call PrefManager.getLevelStar CLASSIC 1 0"));
        // The level 2 replay that adds a star adds coins once.
        Assert.Equal(1, Between(output.Substring(output.IndexOf("win(Clone)/steps: 5")), "> click replay", "> call").Split("coinadd value=").Length - 1);
    }

    [Fact]
    public void GuidesShowOnTheFirstLevelOfTheirModeAndOnTheFirstHoleLevelUntilFinished()
    {
        using var host = new HostRun();
        // Leaves a level for Home through the pause dialog.
        string[] home = { "click pause", "click home", "wait 3" };
        // Level 1 gets screens before and after a refused swipe and after the win; level 4 gets a
        // screen before its guide is dismissed. Sokoban, level 4, Mirror and Galaxy are then each
        // opened twice where they have a guide.
        string output = host.Run(Campaign(i => i == 0 ? new[] { "screen", "swipe left", "swipe up", "wait 1", "screen" } : i == 3 ? new[] { "screen" } : null,
                i => i == 0 ? new[] { "wait 1", "screen" } : null)
            .Concat(home).Concat(new[] { "click Sokoban", "wait 4", "screen" }).Concat(home)
            .Concat(new[] { "click left", "wait 1", "click Classic", "wait 3", "click levelItem[3]", "wait 4", "screen" }).Concat(home)
            .Concat(new[] { "click right", "wait 1", "click right", "wait 1", "click Mirror", "wait 1", "click video", "wait 5", "screen", "click gotIt" }).Concat(home)
            .Concat(new[] { "click Mirror", "wait 4", "screen" }).Concat(home)
            .Concat(new[] { "click right", "wait 1", "click Galaxy", "wait 1", "click video", "wait 5", "screen", "click gotIt", "click gotIt" }).Concat(home)
            .Concat(new[] { "click Galaxy", "wait 4", "screen" }).ToArray());
        HostRun.InOrder(output, "userGuide(Clone)", "> swipe left", "dialogs: none", "steps: 0", "userGuide(Clone)", "> swipe down", "> click guideTap", "> click guideTap",
            "gamelplay_guidecomplete", "> screen", "dialogs: DialogWin", "title: Classic 1 - 1", "> click next");
        // No guide is printed between completing the guide and pressing next.
        Assert.DoesNotContain("userGuide(Clone)", Between(output, "gamelplay_guidecomplete", "> click next"));
        HostRun.InOrder(output, "dialogs: DialogGuideHole", "title: Classic 1 - 4", "> click gotIt",
            "dialogs: DialogGuideBoxMode", "title: Box 1 - 1", "> click gotIt", "> click Sokoban", "dialogs: none", "title: Box 1 - 1",
            "> click levelItem[3]", "dialogs: none", "title: Classic 1 - 4",
            "dialogs: DialogGuideMirrorMode", "title: Mirror 1 - 1", "> click Mirror", "dialogs: none", "title: Mirror 1 - 1",
            "dialogs: DialogGuideGalaxyMode", "title: Galaxy 1 - 1", "> click Galaxy", "dialogs: none", "title: Galaxy 1 - 1");
    }

    [Fact]
    public void GalaxyDoubleTapTogglesTheHelpLinesAndTheChoiceIsKept()
    {
        using var host = new HostRun();
        // Help lines start visible. A double tap hides them, while a single tap a second later
        // changes nothing.
        string first = host.Run("wait 8", "click pause", "click home", "wait 3", "click right", "wait 1", "click right", "wait 1", "click right", "wait 1",
            "click Galaxy", "wait 1", "click video", "wait 5", "click gotIt", "click gotIt", "call PrefManager.getGalaxyHelpLineVisibility",
            "tap", "tap", "call PrefManager.getGalaxyHelpLineVisibility", "wait 1", "tap", "wait 1", "call PrefManager.getGalaxyHelpLineVisibility", "screen");
        HostRun.InOrder(first, "[host] = True", "> tap", "> tap", "[host] = False", "> tap", "[host] = False", "title: Galaxy 1 - 1");
        // The next start reads the hidden setting back, and a double tap shows the lines again.
        string second = host.Run("wait 8", "click Galaxy", "wait 4", "call PrefManager.getGalaxyHelpLineVisibility", "tap", "tap",
            "call PrefManager.getGalaxyHelpLineVisibility", "screen");
        HostRun.InOrder(second, "[host] = False", "> tap", "> tap", "[host] = True", "title: Galaxy 1 - 1");
    }
}
