// Stand-in for the Unity engine: scenes that the host builds in code and registers by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active, pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Host side: the code that builds the scene of that name.</summary>
        public static void Register(string name, Action build) => builders[name] = build;

        public static Scene GetActiveScene() => new Scene { name = active };

        /// <summary>The load is done at the end of the frame; an unknown name is logged and ignored.</summary>
        public static void LoadScene(string sceneName)
        {
            if (builders.ContainsKey(sceneName))
                pending = sceneName;
            else
                Debug.Log($"Scene '{sceneName}' couldn't be loaded because it has not been registered.");
        }

        /// <summary>Replaces the scene, keeping the objects marked to stay through loads.</summary>
        internal static void LoadPending()
        {
            if (pending is null)
                return;
            (active, pending) = (pending, null);
            Engine.Unload();
            builders[active]();
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }
    }
}
