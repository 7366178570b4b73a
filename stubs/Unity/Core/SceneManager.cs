// Stands in for the Unity engine's scene loading (UnityEngine.SceneManagement).
using System;
using UnityStandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal string _name;
        public string name => _name;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void ClearHandlers() => sceneLoaded = null;

        internal static void RaiseLoaded(string name, LoadSceneMode mode) => sceneLoaded?.Invoke(new Scene { _name = name }, mode);

        /// <summary>
        /// Queues any name; Unity refuses scenes not added to Build Settings.
        /// </summary>
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        // As in Unity, the load happens at the end of the current frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine._pendingLoads.Add((sceneName, mode));

        public static Scene GetSceneByName(string name) => new Scene { _name = Engine._loadedScenes.Contains(name) ? name : null };

        public static void SetActiveScene(Scene scene)
        {
            if (scene._name != null) Engine._activeScene = scene._name;
        }
    }
}
