using System;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the game's scenes. actionBeforeLoadScene runs first, so its listeners can return their
/// pooled objects while the old scene still stands.
/// </summary>
public class SceneAnimCoverManager
{
    public static SceneAnimCoverManager Instance = new SceneAnimCoverManager();

    public Action actionBeforeLoadScene;

    public void loadScene(string sceneName)
    {
        if (actionBeforeLoadScene != null)
        {
            actionBeforeLoadScene();
        }
        SceneManager.LoadScene(sceneName);
    }
}
