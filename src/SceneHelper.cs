/*
 * Maps game modes to scenes and loads scenes through the cover-animation manager; starting a mode
 * whose scene is already active reloads the level instead of loading the scene again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;

public class SceneHelper
{
    public enum Scene
    {
        Loading, Home, Level, MainNormal
    }

    /// <summary>
    /// Filled once by the static constructor; all four listed modes map to MainNormal.
    /// </summary>
    private static Dictionary<GameMode, Scene> modeSceneCache = new Dictionary<GameMode, Scene>();
    static SceneHelper()
    {
        modeSceneCache.Add(GameMode.CLASSIC, Scene.MainNormal);
        modeSceneCache.Add(GameMode.MIRROR, Scene.MainNormal);
        modeSceneCache.Add(GameMode.SOKOBAN, Scene.MainNormal);
        modeSceneCache.Add(GameMode.GALAXY, Scene.MainNormal);
    }

    public static void load(Scene scene)
    {
        SceneAnimCoverManager.Instance.loadScene(scene.ToString());
    }

    public static void PlayGameByMode(GameMode mode)
    {
        String activeSceneName = SceneManager.GetActiveScene().name;
        Scene scene = getGameScene(mode);
        // Compares by enum name, so each Scene member must match a scene name exactly.
        if (activeSceneName == scene.ToString())
        {
            LevelManager.reloadLevel();
        }
        else
        {
            load(scene);
        }
    }

    public static Scene getGameScene(GameMode mode)
    {
        if (modeSceneCache.ContainsKey(mode))
        {
            return modeSceneCache[mode];
        }
        else
        {
            return Scene.MainNormal;
        }
    }
}
