/*
 * Runs levels in which the simulation character moves against the main one. Only the direction
 * mapping is overridden, and cloning shares the grids while copying the positions.
 */
using UnityEngine;

public class LevelInfoMirror : LevelInfo
{
    public LevelInfoMirror()
    {

    }

    public override LevelInfo clone()
    {
        LevelInfoMirror levelInfo = new LevelInfoMirror();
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
    /// 用来计算副模拟的方向
    /// 角色墙壁模式用镜像算法
    /// </summary>
    /// <param name="mainDir"></param>
    /// <returns></returns>
    public override Vector2 getSimulationMove(Vector2 mainDir)
    {
        // Both components are negated; for example, a main move of (1,0) moves the simulation
        // character by (-1,0).
        Vector2 result = Vector2.zero;
        result.x = -mainDir.x;
        result.y = -mainDir.y;
        return result;
    }
}
