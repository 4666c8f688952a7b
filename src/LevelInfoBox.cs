/*
 * Models a puzzle state in which the simulation side also holds a box that the simulation
 * character pushes. It decides when such a state is solved, dead, or equal to another. A move
 * reaches additionalCheck, which pushes the box when the simulation character steps onto it.
 * additionalCache and stepBack keep a history of box positions in step with the main and
 * simulation histories. isValidStatus and CompareTo let a search drop cornered boxes and rank
 * states by how far the box is from the target. toSaveStr turns the level into JSON, and save
 * appends that JSON to a text file.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 推箱子关卡 使用第三个状态表示box 前两个状态表示角色
/// </summary>
public class LevelInfoBox : LevelInfo
{
    /// <summary>
    /// Box cell on the simulation grid. Its position changes on pushes and on undo, and isGoal
    /// compares it with simulationTarget by position only.
    /// </summary>
    public Vertex box;
    /// <summary>
    /// Hint moves stored as unit directions; toSaveStr encodes them as 0 to 3.
    /// </summary>
    public List<Vector2> hintAnswer;
    /// <summary>
    /// One saved box position per recorded step, popped by stepBack together with the main and
    /// simulation caches.
    /// </summary>
    protected List<Vector2> simulationBoxStepCache = new List<Vector2>();

    public LevelInfoBox()
    {

    }

    public override LevelInfo clone()
    {
        LevelInfoBox levelInfo = new LevelInfoBox();
        // The grids are shared by reference, while the start, target and box cells are cloned.
        // Moving pieces in the copy leaves this state unchanged, but editing a grid cell shows in
        // both states.
        levelInfo.vertexsMain = vertexsMain;
        levelInfo.vertexsSimulation = vertexsSimulation;
        // The hint list is copied entry by entry; a null or empty list leaves the copy's
        // hintAnswer null.
        if (hintAnswer != null && hintAnswer.Count != 0)
        {
            levelInfo.hintAnswer = new List<Vector2>();
            for (int i = 0; i < hintAnswer.Count; i++)
            {
                levelInfo.hintAnswer.Add(hintAnswer[i]);
            }
        }
        levelInfo.mainStart = mainStart.clone();
        levelInfo.simulationStart = simulationStart.clone();
        levelInfo.simulationTarget = simulationTarget.clone();
        levelInfo.step = step;
        levelInfo._hasHole = _hasHole;
        levelInfo.box = box.clone();
        return levelInfo;
    }

    /// <summary>
    /// 关卡状态是否健全
    /// 规则——盒子不能在挨着墙就无法通过
    /// </summary>
    /// <returns></returns>
    public override bool isValidStatus()
    {
        // A box standing on the target is accepted even when it sits in a corner.
        if (isGoal())
        {
            return true;
        }
        Vertex up = getSimulationVertex(box.position + Vector2Extention.Up);
        Vertex down = getSimulationVertex(box.position + Vector2Extention.Down);
        Vertex left = getSimulationVertex(box.position + Vector2Extention.Left);
        Vertex right = getSimulationVertex(box.position + Vector2Extention.Right);

        // Neighbours are listed clockwise, so the entries before and after any index (wrapping at
        // the ends) are the two sides perpendicular to it.
        Vertex[] verts = new Vertex[] { up, right, down, left };
        for (int i = 0; i < verts.Length; i++)
        {
            // A null neighbour, meaning no cell there, counts as an obstacle just like a wall or a
            // transparent cell.
            if (verts[i] == null || verts[i] is VertexBlock || verts[i] is VertexTransparent)
            {
                //顶点P 相邻的点 任意一个为障碍就可以
                int pre = i - 1;
                // When two perpendicular sides are blocked, the box is pinned in a corner and can
                // never be pushed out.
                if (pre < 0)
                {
                    pre += verts.Length;
                }
                if (verts[pre] == null || verts[pre] is VertexBlock || verts[pre] is VertexTransparent)
                {
                    return false;
                }

                int lim = i + 1;
                if (lim >= verts.Length)
                {
                    lim -= verts.Length;
                }
                // Example: with walls above and to the right, i = 0 gives pre = 3 (left) and lim =
                // 1 (right). Right is blocked, so the state is rejected. Walls only above and
                // below never reject the state, since those sides are opposite rather than
                // adjacent.
                if (verts[lim] == null || verts[lim] is VertexBlock || verts[lim] is VertexTransparent)//相邻的点都是障碍
                {
                    return false;
                }
            }
        }
        return true;
    }

    public override Vector2[] stepBack()
    {
        // With no recorded steps there is nothing to undo, and null is returned.
        if (mainStepCache.Count == 0)
        {
            return null;
        }
        // The three caches must hold the same number of entries. The box cache is filled only by
        // additionalCache.
        Vector2[] posDir = new Vector2[] { mainStepCache[mainStepCache.Count - 1], simulationStepCache[simulationStepCache.Count - 1], simulationBoxStepCache[simulationBoxStepCache.Count - 1] };
        mainStepCache.RemoveAt(mainStepCache.Count - 1);
        simulationStepCache.RemoveAt(simulationStepCache.Count - 1);
        simulationBoxStepCache.RemoveAt(simulationBoxStepCache.Count - 1);
        mainStart.position = posDir[0];
        simulationStart.position = posDir[1];
        box.position = posDir[2];
        // IDs are recomputed from the restored positions; true is passed for the main grid and
        // false for the simulation grid.
        updateVertexID(mainStart, true);
        updateVertexID(simulationStart, false);
        updateVertexID(box, false);
        // Returned array holds the restored main, simulation and box positions, in that order.
        return posDir;
    }

    public override void additionalCache()
    {
        simulationBoxStepCache.Add(box.position);
    }

    public override bool isGoal()
    {
        // Equality is by integer position, so the box only needs to stand on the target's cell.
        return box.Equals(simulationTarget);
    }

    public override bool additionalCheck(Vector2 mainDir)
    {
        Vector2 dst = simulationStart.position + getSimulationMove(mainDir);//推动动作发生时的位置
        Vertex dstVertex = getSimulationVertex(dst);
        // Only a step onto the box cell pushes it; any other step passes this check with no
        // change.
        if (dstVertex.Equals(box))//推动动作和box位置相同
        {
            // The box moves one more cell in the same simulated direction. For example, the
            // character at (2,2) moving (1,0) with the box at (3,2) sends the box to (4,2).
            Vector2 boxDst = dstVertex.position + getSimulationMove(mainDir);//box将被推动到的位置
            Vertex boxDstVertex = getSimulationVertex(boxDst);
            // A push off the grid is refused.
            if (boxDstVertex == null)
            {
                return false;
            }
            // Walls and transparent cells are never reachable, and a hole would swallow the box,
            // so these pushes are refused.
            if (boxDstVertex.isReachableFrom(dstVertex) == false || boxDstVertex is VertexHole)//存在障碍物 或者掉坑里
            {
                return false;
            }
            else
            {
                // An accepted push moves the box inside this check and updates its ID for the
                // simulation grid.
                box.position = boxDstVertex.position;
                updateVertexID(box, false);
            }
        }
        return true;
    }

    public override int CompareTo(LevelInfo other)
    {
        if (other == null)
        {
            return 1;
        }
        // The sign of the distance comparison depends on the simulation grid's first dimension.
        // Above 5, a state whose box is nearer the target sorts first; at 5 or below, the order is
        // reversed.
        int flag = vertexsSimulation.GetLength(0) > 5 ? 1 : -1;
        int result;
        // Compares straight-line distances from box to target; for example, a box at (1,1) and a
        // target at (4,5) are 5 apart.
        result = ((float)(simulationTarget.position - box.position).magnitude).CompareTo((float)(other.simulationTarget.position - ((LevelInfoBox)other).box.position).magnitude) * flag;
        if (result == 0)
        {
            // When the distances are equal, the state with the larger parentCount sorts first.
            result = result = parentCount.CompareTo(other.parentCount) * -1;
        }
        return result;
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }

        LevelInfoBox objAsLevelInfo = obj as LevelInfoBox;
        if (objAsLevelInfo == null)
        {
            return false;
        }
        else
        {
            // A state is defined only by the main character, simulation character and box
            // positions; grids, step and hints are ignored.
            return mainStart.Equals(objAsLevelInfo.mainStart) && simulationStart.Equals(objAsLevelInfo.simulationStart) && box.Equals(objAsLevelInfo.box);
        }
    }

    public override int GetHashCode()
    {
        // Packs the coordinates with decimal weights. For example, main (1,2), simulation (3,4)
        // and box (5,6) give 100 + 2 + 300000 + 4000 + 50000000 + 60000 = 50364102. Equal states
        // always hash equally, because both this method and Equals use integer coordinates.
        int result = (int)mainStart.position.getIntX() * 100 + (int)mainStart.position.getIntY() + (int)simulationStart.position.getIntX() * 100000 + (int)simulationStart.position.getIntY() * 1000 + (int)box.position.getIntX() * 10000000 + (int)box.position.getIntY() * 10000;
        return result;
    }

    public override bool Equals(LevelInfo other)
    {
        if (other == null)
        {
            return false;
        }
        if (other is LevelInfoBox == false)
        {
            return false;
        }
        // Same rule as Equals(object); a level of any other type is never equal.
        return mainStart.Equals(other.mainStart) && simulationStart.Equals(other.simulationStart) && box.Equals(((LevelInfoBox)other).box);
    }

    public override void save()
    {
        string str = toSaveStr();
        System.IO.TextWriter tw;

        // The file is opened for appending with ASCII encoding, so each call adds one JSON line
        // after the earlier ones.
        tw = new System.IO.StreamWriter(@"Assets/Resources/level.txt", true, System.Text.Encoding.ASCII);
        tw.Write(str + "\n");
        tw.Flush();
        tw.Close();
    }

    public string toSaveStr()
    {
        LevelInfoBuilder save = new LevelInfoBuilder();
        // mc and sc take each grid's second array dimension; ml and sl take the first.
        save.mc = vertexsMain.GetLength(1);
        save.ml = vertexsMain.GetLength(0);
        save.sc = vertexsSimulation.GetLength(1);
        save.sl = vertexsSimulation.GetLength(0);
        // Start, target and box are saved by ID, not by position.
        save.ms = mainStart.id;
        save.ss = simulationStart.id;
        save.st = simulationTarget.id;
        save.sb = box.id;
        if (hintAnswer != null)
        {
            save.hi = new List<int>();
            foreach (Vector2 dir in hintAnswer)
            {
                // Directions are coded 0 up, 1 right, 2 down, 3 left; any other vector is left out
                // of the list.
                if (dir == Vector2Extention.Up)
                {
                    save.hi.Add(0);
                }
                else if (dir == Vector2Extention.Right)
                {
                    save.hi.Add(1);
                }
                else if (dir == Vector2Extention.Down)
                {
                    save.hi.Add(2);
                }
                else if (dir == Vector2Extention.Left)
                {
                    save.hi.Add(3);
                }
            }
        }

        save.mhp = new List<Vector2>();
        save.mvs = new List<int>();
        Vertex vert;
        // foreach over a two-dimensional array varies the last index fastest, so the cell codes
        // follow that order.
        foreach (var posVert in vertexsMain)
        {
            vert = posVert;
            // Cell codes are 1 for a wall, 6 for transparent, 2 for a hole and 0 for anything
            // else.
            if (vert is VertexBlock)
            {
                save.mvs.Add(1);
            }
            else if(vert is VertexTransparent)
            {
                save.mvs.Add(6);
            }
            else if (vert is VertexHole)
            {
                save.mvs.Add(2);
                // Each hole pair is written once. The first hole met adds its own position and its
                // target's position, and a hole whose position is already listed is skipped. For
                // example, holes at (1,1) and (4,4) that target each other give (1,1) then (4,4).
                if (save.mhp.Contains(vert.position) == false)
                {
                    save.mhp.Add(vert.position);
                    save.mhp.Add((vert as VertexHole).target.position);
                }
            }
            else
            {
                save.mvs.Add(0);
            }
        }

        save.shp = new List<Vector2>();
        save.svs = new List<int>();
        Vertex vert2;
        // Same encoding as the main grid, written into svs and shp.
        foreach (var posVert in vertexsSimulation)
        {
            vert2 = posVert;
            if (vert2 is VertexBlock)
            {
                save.svs.Add(1);
            }
            else if (vert2 is VertexTransparent)
            {
                save.svs.Add(6);
            }
            else if (vert2 is VertexHole)
            {
                save.svs.Add(2);
                if (save.shp.Contains(vert2.position) == false)
                {
                    save.shp.Add(vert2.position);
                    save.shp.Add((vert2 as VertexHole).target.position);
                }
            }
            else
            {
                save.svs.Add(0);
            }
        }
        save.s = step;


        return JsonUtility.ToJson(save);
    }
}
