// Stand-in for the Unity engine, not Unity itself: scene loading. The host names the build's
// scenes and builds a scene's objects when told it was loaded.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>The scenes of the build, by index.</summary>
        public static string[] scenesInBuild = new string[0];

        /// <summary>Called with each scene loaded, inside Engine.Load, to build its objects.</summary>
        public static Action<Scene> sceneLoaded;

        static Scene active;
        static Scene? pending;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { LoadScene(Array.IndexOf(scenesInBuild, sceneName)); }

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            pending = new Scene { name = scenesInBuild[sceneBuildIndex], buildIndex = sceneBuildIndex };
        }

        internal static void Flush()
        {
            if (pending == null) return;
            active = pending.Value;
            pending = null;
            foreach (GameObject go in Engine.objects.ToArray()) Engine.Remove(go);
            Engine.Load(() => sceneLoaded?.Invoke(active));
        }

        internal static void Clear()
        {
            scenesInBuild = new string[0];
            sceneLoaded = null;
            active = new Scene();
            pending = null;
        }
    }
}
