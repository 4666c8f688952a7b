// Stand-in for the Unity engine's UnityEngine.SceneManagement: LoadScene takes effect at the end of the
// frame (Engine.cs destroys the scene's objects but those kept on load, and builds the named scene
// through the host's registered builder), GetActiveScene and sceneLoaded.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; }

        public Scene(string name) { this.name = name; }
    }

    public static class SceneManager
    {
        internal static Scene active = new Scene("");

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName)
        {
            if (!Engine.HasScene(sceneName)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded"); return; }
            Engine.pendingScene = sceneName;
        }

        internal static void RaiseLoaded() { sceneLoaded?.Invoke(active, LoadSceneMode.Single); }
    }
}
