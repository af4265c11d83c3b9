// Stand-in for the Unity engine (not the engine): scenes are registered build actions, loaded by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name { get { return sceneName ?? ""; } }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string activeScene = "";

        /// <summary>Stand-in only: build creates the scene's objects.</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>At the end of the current frame, or at once outside a frame: destroys every object not kept by DontDestroyOnLoad, then builds the scene.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (EngineLoop.inFrame) EngineLoop.pendingScene = sceneName;
            else LoadNow(sceneName);
        }

        public static Scene GetActiveScene() { return new Scene(activeScene); }

        internal static void LoadNow(string sceneName)
        {
            foreach (GameObject go in EngineLoop.objects.ToArray())
                if (!go.destroyed && go.transform.parentTransform is null && !go.dontDestroy) EngineLoop.DestroyNow(go);
            EngineLoop.Compact();
            activeScene = sceneName;
            scenes[sceneName]();
        }
    }
}
