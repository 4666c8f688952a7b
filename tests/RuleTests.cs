/*
 * In-process tests of the board model, the solvers, the priority queue and the star and progress
 * rules. Level builds a LevelInfo through LevelInfo.fromString from rows of cell codes, hole pairs
 * and start cell indexes, and Move records the paths that move hands to its two callbacks. At
 * checks both figures as (row, column), and Solve runs a solver on a throwaway GameObject,
 * stepping the engine until its callback fires. Several tests make a chain of moves on one
 * LevelInfo, so each position assert depends on all the moves before it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The board rules of the four modes, the level format, the solvers, the queue and the star and progress rules, in-process.</summary>
public class RuleTests
{
    static readonly Vector2 U = Vector2Extention.Up, D = Vector2Extention.Down, L = Vector2Extention.Left, R = Vector2Extention.Right;

    /// <summary>
    /// Solve needs a component to hand to sovle, and this empty one serves.
    /// </summary>
    class Runner : MonoBehaviour { }

    // Boards as rows of cell codes ("010|000"), hole pairs as "r,c r,c", starts as cell indexes.
    static LevelInfo Level(GameMode mode, string main, int ms, string sim, int ss, int st, string mhp = "", string shp = "", int sb = 0, string hi = "")
    {
        // Column counts come from the first row and row counts from the number of rows;
        // "010|600|202" gives mc 3, ml 3 and mvs [0,1,0,6,0,0,2,0,2].
        string[] m = main.Split('|'), v = sim.Split('|');
        Func<string[], string> cells = rows => string.Join(",", rows.SelectMany(r => r.Select(c => c.ToString())));
        // "2,0 2,2" becomes {"x":2,"y":0},{"x":2,"y":2}.
        Func<string, string> holes = h => string.Join(",", h.Split(' ', StringSplitOptions.RemoveEmptyEntries)
            .Select(p => "{\"x\":" + p.Split(',')[0] + ",\"y\":" + p.Split(',')[1] + "}"));
        return LevelInfo.fromString("{\"s\":0,\"mc\":" + m[0].Length + ",\"ml\":" + m.Length + ",\"sc\":" + v[0].Length + ",\"sl\":" + v.Length
            + ",\"ms\":" + ms + ",\"ss\":" + ss + ",\"st\":" + st + ",\"mvs\":[" + cells(m) + "],\"svs\":[" + cells(v) + "],\"mhp\":[" + holes(mhp)
            + "],\"shp\":[" + holes(shp) + "],\"sb\":" + sb + ",\"hi\":[" + hi + "]}", mode);
    }

    static string Shipped(string file, int line)
    {
        // Blank lines are skipped, so line is a zero-based index among the non-blank lines of a
        // file read relative to the working directory.
        return File.ReadAllLines("Assets/Resources/data/" + file + ".txt").Where(l => l.Trim().Length > 0).ElementAt(line);
    }

    // One move: the paths the view gets (null: that figure did not move).
    static (List<Vector2> main, List<Vector2> sim) Move(LevelInfo info, Vector2 dir)
    {
        // A figure whose callback is not called keeps null.
        List<Vector2> main = null, sim = null;
        info.move(dir, p => main = p, p => sim = p);
        return (main, sim);
    }

    static void At(LevelInfo info, int mr, int mc, int sr, int sc)
    {
        // Positions are Vector2(row, column).
        Assert.Equal(new Vector2(mr, mc), info.mainStart.position);
        Assert.Equal(new Vector2(sr, sc), info.simulationStart.position);
    }

    static List<Vector2> Solve(ISolver solver, LevelInfo board)
    {
        // The loop gives the solver at most 600 engine steps, and the assert then fails a solver
        // that never reports.
        bool done = false;
        List<Vector2> result = null;
        GameObject go = new GameObject("solver");
        solver.sovle(go.AddComponent<Runner>(), board, r => { result = r; done = true; });
        for (int i = 0; i < 600 && !done; i++) Engine.Step();
        UnityEngine.Object.Destroy(go);
        Assert.True(done);
        return result;
    }

    [Fact]
    public void ClassicAndMirrorMovesStopAtBlocksTransparentCellsAndEdgesCarryThroughHolesAndUndo()
    {
        // main 3x3: block (0,1), transparent (1,0), holes (2,0)-(2,2); twin 3x4: block (1,0), transparent (1,2), holes (0,3)-(2,0)
        LevelInfo info = Level(GameMode.CLASSIC, "010|600|202", 4, "0002|1060|2000", 1, 11, "2,0 2,2", "0,3 2,0");
        // Main starts at index 4, cell (1,1) of 3x3, and twin at index 1, cell (0,1) of 3x4; up
        // meets the block (0,1) and left the transparent (1,0).
        Assert.False(info.canMove(U));
        Assert.False(info.canMove(L));
        Assert.Null(Move(info, U).main);
        At(info, 1, 1, 0, 1);
        // Main goes to (1,2) and twin to (0,2).
        Move(info, R);
        var m = Move(info, D);
        // The path starts at the old cell, and the main's step into hole (2,2) carries it to
        // (2,0).
        Assert.Equal(new List<Vector2> { new Vector2(1, 2), new Vector2(2, 2), new Vector2(2, 0) }, m.main);
        Assert.Null(m.sim);                                  // the twin's transparent cell
        At(info, 2, 0, 0, 2);
        Assert.False(info.canMove(D));                       // the edge
        m = Move(info, R);
        Assert.Equal(new List<Vector2> { new Vector2(0, 2), new Vector2(0, 3), new Vector2(2, 0) }, m.sim);
        At(info, 2, 1, 2, 0);
        // Main steps left into hole (2,0) and comes out at (2,2).
        Assert.Null(Move(info, L).sim);                      // the twin's edge
        At(info, 2, 2, 2, 0);
        Assert.Null(Move(info, U).sim);                      // the twin's block
        At(info, 1, 2, 2, 0);
        Move(info, D);
        Move(info, R);
        Move(info, R);
        Assert.False(info.isGoal());
        Move(info, R);
        At(info, 2, 1, 2, 3);
        Assert.True(info.isGoal());

        Assert.Equal(new[] { new Vector2(2, 0), new Vector2(2, 2) }, info.stepBack());
        At(info, 2, 0, 2, 2);
        // A refused move records nothing, so the first refused swipe up adds no undo. The nine
        // recorded moves are one undone above plus these eight.
        for (int i = 0; i < 8; i++) Assert.NotNull(info.stepBack());
        At(info, 1, 1, 0, 1);
        Assert.Null(info.stepBack());
        // Undo leaves the start ids at the given indexes 4 and 1.
        Assert.Equal((4, 1), (info.mainStart.id, info.simulationStart.id));

        LevelInfo mirror = Level(GameMode.MIRROR, "000|000|000", 4, "000|000|010", 4, 0);
        // In Mirror the twin moves the opposite way on both axes: up sends it down into (2,1), and
        // the left swipe on the next lines moves it right.
        Assert.Null(Move(mirror, U).sim);                    // the twin goes down into the block
        At(mirror, 0, 1, 1, 1);
        Move(mirror, L);
        At(mirror, 0, 0, 1, 2);
        Move(mirror, D);
        Move(mirror, R);
        Assert.False(mirror.isGoal());
        Move(mirror, R);
        At(mirror, 1, 2, 0, 0);
        Assert.True(mirror.isGoal());
        mirror.stepBack();
        At(mirror, 1, 1, 0, 1);
    }

    [Fact]
    public void GalaxyMovesWrapAtTheEdgesAndStillStopAtBlocksAndTransparentCells()
    {
        LevelInfo info = Level(GameMode.GALAXY, "000|000|010", 1, "000|060|000", 3, 8);
        // Main at (0,1), index 1, wraps upward to (2,1), which is a block.
        Assert.False(info.canMove(U));                       // (0,1) wraps to the block (2,1)
        var m = Move(info, L);
        // Twin index 3 is (1,0), and a left move wraps it to (1,2), with the path keeping the
        // start cell.
        Assert.Equal(new List<Vector2> { new Vector2(1, 0), new Vector2(1, 2) }, m.sim);
        At(info, 0, 0, 1, 2);
        Move(info, U);
        At(info, 2, 0, 0, 2);
        Move(info, L);
        At(info, 2, 2, 0, 1);
        // Main wraps down from (2,2) to (0,2), while the twin at (0,1) meets the transparent
        // (1,1).
        Assert.Null(Move(info, D).sim);                      // the twin's transparent cell
        At(info, 0, 2, 0, 1);
        Move(info, R);
        At(info, 0, 0, 0, 2);
        Assert.False(info.isGoal());
        Move(info, U);
        At(info, 2, 0, 2, 2);
        Assert.True(info.isGoal());
        info.stepBack();
        At(info, 0, 0, 0, 2);
    }

    [Fact]
    public void SokobanTwinPushesTheBoxButNotIntoAWallOffTheBoardOrIntoAHoleAndUndoPutsItBack()
    {
        // Both figures start at (1,0) and the box at index 4, (1,1); the twin's right move pushes
        // the box to (1,2).
        var box = (LevelInfoBox)Level(GameMode.SOKOBAN, "000|000|000", 3, "000|000|000", 3, 0, sb: 4);
        Move(box, R);
        Assert.Equal(new Vector2(1, 2), box.box.position);
        At(box, 1, 1, 1, 1);
        // The box at the edge cannot move, so the twin stays, though main still goes to (1,2).
        Assert.Null(Move(box, R).sim);                       // off the board
        Assert.Equal(new Vector2(1, 2), box.box.position);
        At(box, 1, 2, 1, 1);
        box.stepBack();
        box.stepBack();
        Assert.Equal(new Vector2(1, 1), box.box.position);
        At(box, 1, 0, 1, 0);
        Assert.Equal((3, 3, 4), (box.mainStart.id, box.simulationStart.id, box.box.id));

        // Twin index 10 of a 3-column board is (3,1) and the box at 7 is (2,1); pushing it up into
        // the block (1,1) is refused while main moves.
        var wall = (LevelInfoBox)Level(GameMode.SOKOBAN, "000|000|000", 4, "000|010|000|000", 10, 0, sb: 7);
        Assert.Null(Move(wall, U).sim);
        Assert.Equal(new Vector2(2, 1), wall.box.position);
        At(wall, 0, 1, 3, 1);

        // The box at (1,1) cannot be pushed right into the hole (1,2).
        var hole = (LevelInfoBox)Level(GameMode.SOKOBAN, "000|000|000", 3, "000|002|200", 3, 0, "", "1,2 2,0", sb: 4);
        Assert.Null(Move(hole, R).sim);
        Assert.Equal(new Vector2(1, 1), hole.box.position);

        var goal = (LevelInfoBox)Level(GameMode.SOKOBAN, "000|000|000", 4, "000|000|000", 7, 1, sb: 4);
        Move(goal, U);
        Assert.True(goal.isGoal());
        goal.stepBack();
        Assert.False(goal.isGoal());
        At(goal, 1, 1, 2, 1);
    }

    [Fact]
    public void SokobanLevelsSurviveTheSaveStringRoundTrip()
    {
        // The first three shipped Sokoban lines must come back unchanged from toSaveStr.
        for (int i = 0; i < 3; i++)
        {
            string line = Shipped("SOKOBAN/box1", i);
            var info = (LevelInfoBox)LevelInfo.fromString(line, GameMode.SOKOBAN);
            Assert.Equal(line, info.toSaveStr());
        }
        // The hint indexes 0,1,2,3 read back as up, right, down, left, and each hole pair links
        // both ways.
        var holes = (LevelInfoBox)Level(GameMode.SOKOBAN, "2002|0000", 5, "000|200|002", 1, 2, "0,0 0,3", "1,0 2,2", 4, "0,1,2,3");
        var again = (LevelInfoBox)LevelInfo.fromString(holes.toSaveStr(), GameMode.SOKOBAN);
        Assert.Equal(holes.toSaveStr(), again.toSaveStr());
        Assert.Equal(new Vector2(0, 3), ((VertexHole)again.getMainVertex(new Vector2(0, 0))).target.position);
        Assert.Equal(new Vector2(1, 0), ((VertexHole)again.getSimulationVertex(new Vector2(2, 2))).target.position);
        Assert.Equal(new List<Vector2> { U, R, D, L }, again.hintAnswer);
        Assert.Equal(new Vector2(1, 1), again.box.position);
        Assert.True(again.hasHole());
    }

    [Fact]
    public void SolversFindTheLevelsPathsAndReportNoSolution()
    {
        foreach (var (file, line, mode) in new[] { ("CLASSIC/classic1", 3, GameMode.CLASSIC), ("MIRROR/mirror1", 5, GameMode.MIRROR), ("GALAXY/galaxy1", 5, GameMode.GALAXY) })
        {
            LevelInfo level = LevelInfo.fromString(Shipped(file, line), mode);
            // Each solver gets its own clone, so level stays at its start for the replay of the
            // path.
            foreach (ISolver solver in new ISolver[] { new Solver1(), new Solver() })
            {
                List<Vector2> path = Solve(solver, level.clone());
                LevelInfo play = level.clone();
                foreach (Vector2 dir in path)
                {
                    Assert.True(play.canMove(dir));
                    play.move(dir);
                }
                Assert.True(play.isGoal());
                // Only Solver1's path must have the level's least step count; Solver only needs a
                // path that reaches the goal.
                if (solver is Solver1) Assert.Equal(level.step, path.Count);
            }
        }
        LevelInfo walled = Level(GameMode.CLASSIC, "000|000|000", 4, "010|100|000", 8, 0);
        Assert.Null(Solve(new Solver1(), walled));
        Assert.Null(Solve(new Solver(), walled.clone()));
    }

    [Fact]
    public void PriorityQueueGivesTheGreatestFirstAndStatesNearestTheGoalWithTheShortestChain()
    {
        var queue = new PriorityQueue<int>();
        // The 21 values must come out greatest first.
        int[] values = { 5, 17, 1, 9, 3, 12, 7, 20, 2, 8, 14, 0, 11, 19, 4, 6, 16, 10, 13, 18, 15 };
        foreach (int v in values) queue.Push(v);
        Assert.Equal(values.Length, queue.Count());
        var popped = new List<int>();
        while (!queue.Empty()) { popped.Add(queue.Top()); queue.Pop(); }
        Assert.Equal(values.OrderByDescending(v => v), popped);

        // near and nearLong each make one move, nearLong with near as its parent, and far makes
        // none; the queue pops near, then nearLong, then far.
        LevelInfo start = Level(GameMode.CLASSIC, "000|000|000", 4, "000|000|000", 8, 0);
        LevelInfo near = start.clone(), far = start.clone(), nearLong = start.clone();
        near.move(U);
        nearLong.move(L);
        nearLong.parent = near;
        var states = new PriorityQueue<LevelInfo>();
        foreach (LevelInfo s in new[] { far, nearLong, near }) states.Push(s);
        Assert.Same(near, states.Top());
        states.Pop();
        Assert.Same(nearLong, states.Top());
        states.Pop();
        Assert.Same(far, states.Top());
    }

    [Fact]
    public void StarsFollowTheLeastStepsAndWinsOpenTheNextLevelSectionAndSokoban()
    {
        LevelManager.leastSteps = 10;
        // With 10 least steps the thresholds are 12 and 16: up to 12 steps gives 3 stars, up to 16
        // gives 2 and more gives 1, so 13 gives 2.
        Assert.Equal(new[] { 12, 16 }, LevelManager.getStarStep());
        foreach (var (steps, stars) in new[] { (10, 3), (12, 3), (13, 2), (16, 2), (17, 1) })
        {
            LevelManager.stepUsed = steps;
            Assert.Equal(stars, LevelManager.getLevelStar());
        }

        TestSetup.BootOnce();
        // With cleared prefs, the last classic play reads section "0", level 0.
        PlayerPrefs.DeleteAll();
        Assert.Equal(new object[] { "0", 0 }, PrefManager.getLastPlay(GameMode.CLASSIC));
        LevelManager.mode = GameMode.CLASSIC;
        LevelManager.section = "1";
        for (int level = 0; level < 5; level++)
        {
            LevelManager.level = level;
            LevelManager.levelComplete(5);
            Assert.Equal(level, PrefManager.getPassedLevel(GameMode.CLASSIC, "1"));
            // Each win moves the last play to the next level, and after level 4 to section "2",
            // level 0.
            Assert.Equal(level < 4 ? new object[] { "1", level + 1 } : new object[] { "2", 0 }, PrefManager.getLastPlay(GameMode.CLASSIC));
        }
        Assert.Equal(1, PrefManager.getUnlockSection(GameMode.CLASSIC));
        Assert.True(PrefManager.getSectionAnim(GameMode.CLASSIC));
        LevelManager.level = 2;
        // The passed level stays 4 and the completed count 5.
        LevelManager.levelComplete(9);                       // a replay changes nothing
        Assert.Equal(4, PrefManager.getPassedLevel(GameMode.CLASSIC, "1"));
        Assert.Equal(5, PrefManager.getAllCompleteLevel());

        LevelManager.section = "2";
        LevelManager.level = 0;
        // The sixth classic win does not unlock Sokoban, but the seventh does; the eighth clears
        // CLASSIC.
        LevelManager.levelComplete(8);
        Assert.False(PrefManager.isModeUnlocked(GameMode.SOKOBAN));
        LevelManager.level = 1;
        LevelManager.levelComplete(8);
        Assert.True(PrefManager.isModeUnlocked(GameMode.SOKOBAN));
        Assert.False(PrefManager.isModeCleared(GameMode.CLASSIC));
        LevelManager.level = 2;
        LevelManager.levelComplete(8);
        Assert.True(PrefManager.isModeCleared(GameMode.CLASSIC));
    }
}
