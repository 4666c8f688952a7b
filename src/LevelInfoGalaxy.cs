/*
 * Plays levels on grids that wrap around at their edges, so stepping off one side enters from the
 * opposite side. getMainVertex and getSimulationVertex fold any coordinate back into range, and
 * canMove checks only the main grid. move records both positions, then moves the main character,
 * passing through a hole to its target. It then tries the matching simulation move and reports
 * each path to an optional listener.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelInfoGalaxy : LevelInfo
{
    public LevelInfoGalaxy()
    {

    }

    public override LevelInfo clone()
    {
        LevelInfoGalaxy levelInfo = new LevelInfoGalaxy();
        // Grids are shared by reference, while the start and target cells are cloned.
        levelInfo.vertexsMain = vertexsMain;
        levelInfo.vertexsSimulation = vertexsSimulation;
        levelInfo.mainStart = mainStart.clone();
        levelInfo.simulationStart = simulationStart.clone();
        levelInfo.simulationTarget = simulationTarget.clone();
        levelInfo._hasHole = _hasHole;
        levelInfo.step = step;

        return levelInfo;
    }

    /// <summary>
    /// mainDirection是否可行
    /// </summary>
    /// <param name="dir"></param>
    /// <returns></returns>
    public override bool canMove(Vector2 dir)
    {
        // Wrapping means a destination cell always exists, so only walls and transparent cells
        // stop the main move; the simulation side is not checked here.
        Vertex dst = getMainVertex(mainStart.position + dir);
        if (dst is VertexBlock || dst is VertexTransparent)
        {
            return false;
        }
        return true;
    }

    public override Vertex getMainVertex(Vector2 pos)
    {
        // The first dimension is x and the second is y, matching the array index order below.
        int width = vertexsMain.GetLength(0);
        int height = vertexsMain.GetLength(1);
        if (pos.getIntX() < 0)
        {
            // C# % keeps the sign, so a negative x is raised by one width; with width 5, x = -1
            // gives -1 % 5 + 5 = 4.
            pos.x = pos.getIntX() % width + width;
        }
        // This runs after the negative case to catch exact multiples: x = -5 becomes 0 + 5 = 5
        // above, then 5 % 5 = 0 here.
        if (pos.getIntX() >= width)
        {
            pos.x = pos.getIntX() % width;
        }

        if (pos.getIntY() < 0)
        {
            pos.y = pos.getIntY() % height + height;
        }
        if (pos.getIntY() >= height)
        {
            pos.y = pos.getIntY() % height;
        }
        return vertexsMain[pos.getIntX(), pos.getIntY()];
    }

    public override Vertex getSimulationVertex(Vector2 pos)
    {
        int width = vertexsSimulation.GetLength(0);
        int height = vertexsSimulation.GetLength(1);
        // Same wrapping as getMainVertex, using the simulation grid's sizes.
        if (pos.getIntX() < 0)
        {
            pos.x = pos.getIntX() % width + width;
        }
        if (pos.getIntX() >= width)
        {
            pos.x = pos.getIntX() % width;
        }

        if (pos.getIntY() < 0)
        {
            pos.y = pos.getIntY() % height + height;
        }
        if (pos.getIntY() >= height)
        {
            pos.y = pos.getIntY() % height;
        }
        return vertexsSimulation[pos.getIntX(), pos.getIntY()];
    }

    public override void move(Vector2 dir, onMoveListener mainListener = null, onMoveListener simulationListener = null)
    {
        if (canMove(dir) == false)
        {
            return;
        }
        // Both positions are cached before anything moves, so undo restores this step even when
        // the simulation side turns out blocked.
        mainStepCache.Add(mainStart.position);
        simulationStepCache.Add(simulationStart.position);

        //主模拟
        Vertex mainDst = getMainVertex(mainStart.position + dir);
        List<Vector2> onPath = new List<Vector2>();
        onPath.Add(mainStart.position);
        onPath.Add(mainDst.position);
        // A hole sends the character on to its target, and the path gets that third point.
        if (mainDst is VertexHole)
        {
            mainDst = (mainDst as VertexHole).target;
            onPath.Add(mainDst.position);
        }
        mainStart.position = mainDst.position;
        updateVertexID(mainStart, true);
        //通知view
        if (mainListener != null)
        {
            mainListener(onPath);
        }

        //副模拟问题
        Vector2 dst = simulationStart.position + getSimulationMove(dir);
        Vertex dstVertex = getSimulationVertex(dst);
        // A blocked simulation step leaves the simulation character in place after the main move
        // has already happened; the listener gets null instead of a path.
        if (dstVertex is VertexBlock || dstVertex is VertexTransparent)
        {
            if (simulationListener != null)//通知view
            {
                simulationListener(null);
            }
            return;
        }
        List<Vector2> onPath2 = new List<Vector2>();
        onPath2.Add(simulationStart.position);
        onPath2.Add(dstVertex.position);
        if (dstVertex is VertexHole)
        {
            dstVertex = (dstVertex as VertexHole).target;
            onPath2.Add(dstVertex.position);
        }

        simulationStart.position = dstVertex.position;
        updateVertexID(simulationStart, false);

        //通知view
        if (simulationListener != null)
        {
            simulationListener(onPath2);
        }
    }
}
