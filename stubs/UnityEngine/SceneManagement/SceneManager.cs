// Stand-in for Unity's SceneManager: a scene is built by the builder the host registered under its name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => name != null;
        public bool IsValid() => name != null;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<string> order = new List<string>();
        static Scene active;
        static (string name, LoadSceneMode mode)? pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static int sceneCount => active.isLoaded ? 1 : 0;
        public static int sceneCountInBuildSettings => order.Count;

        /// <summary>The host registers how each scene is built.</summary>
        public static void Register(string name, Action build)
        {
            if (!builders.ContainsKey(name)) order.Add(name);
            builders[name] = build;
        }

        public static Scene GetActiveScene() => active;
        /// <summary>A root object moved into the loaded scene ends with it (it is no longer kept by DontDestroyOnLoad).</summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go.transform.parent != null) throw new System.ArgumentException("Gameobject is not a root in a scene");
            if (scene.IsValid()) go.keepOnLoad = false;
        }
        public static Scene GetSceneByName(string name) => active.name == name ? active : default;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => pending = (sceneName, mode);
        public static void LoadScene(int index) => LoadScene(order[index]);
        public static AsyncOperation LoadSceneAsync(string sceneName) { LoadScene(sceneName); return new AsyncOperation(); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { LoadScene(sceneName, mode); return new AsyncOperation(); }
        public static AsyncOperation LoadSceneAsync(int index) => LoadSceneAsync(order[index]);

        /// <summary>Loads the scene asked for, at the end of the frame as Unity does.</summary>
        internal static void LoadPending()
        {
            if (pending == null) return;
            var (name, mode) = pending.Value;
            pending = null;
            if (!builders.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                var old = active;
                foreach (var go in GameObject.all.Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray()) go.DestroyNow();
                if (old.isLoaded) sceneUnloaded?.Invoke(old);
                active = new Scene { name = name, buildIndex = order.IndexOf(name) };
                Time.LevelLoaded();
            }
            EngineHost.Load(build);
            // For an additive load this passes the active scene, not the scene just built, which
            // is what Unity passes.
            sceneLoaded?.Invoke(active, mode);
        }

        /// <summary>Builds a scene at once: the host's first load.</summary>
        public static void LoadNow(string sceneName)
        {
            LoadScene(sceneName);
            LoadPending();
        }

        internal static void Forget() { active = default; pending = null; }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// This is true at once, even before the load runs at the end of the frame, and
        /// allowSceneActivation is ignored; in Unity isDone stays false until the load completes.
        /// </summary>
        public bool isDone => true;
        public float progress => 1f;
        public bool allowSceneActivation { get; set; } = true;
    }
}
