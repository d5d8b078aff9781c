// Stand-in for the engine's scene-management module (UnityEngine.SceneManagement): scenes are built by
// builders that the host registers for their build index, then woken.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public class Scene
    {
        internal readonly List<GameObject> objects = new List<GameObject>();
        internal bool built;
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        internal static readonly List<Scene> loaded = new List<Scene>();
        internal static Scene activeScene;

        public static IEnumerable<int> loadedBuildIndices => loaded.Select(s => s.buildIndex);

        /// <summary>Builds scene i with its registered builder, then wakes its active objects.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            // The mode argument is ignored here, so Single unloads no other scene as it does in
            // Unity, and the scene is built and woken before this call returns instead of over
            // later frames.
            var scene = new Scene { buildIndex = sceneBuildIndex };
            loaded.Add(scene);
            Scene previous = activeScene;
            activeScene = scene;
            builders[sceneBuildIndex]();
            activeScene = previous ?? scene;
            scene.built = true;
            foreach (GameObject root in scene.objects.Where(g => g.transform.parent == null).ToList()) root.Wake();
            return new AsyncOperation();
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            Scene scene = GetSceneByBuildIndex(sceneBuildIndex);
            foreach (GameObject root in scene.objects.Where(g => g.transform.parent == null).ToList()) Engine.DestroyNow(root);
            loaded.Remove(scene);
            if (activeScene == scene) activeScene = loaded.FirstOrDefault();
            return new AsyncOperation();
        }

        public static Scene GetSceneByBuildIndex(int buildIndex) => loaded.FirstOrDefault(s => s.buildIndex == buildIndex);

        public static bool SetActiveScene(Scene scene)
        {
            if (scene == null) return false;
            activeScene = scene;
            return true;
        }
    }
}
