// Stand-in for UnityEngine.SceneManagement: a scene is built by code registered under its name in
// builders (stand-in only); loads and unloads take effect at the end of the frame that asks for them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public class Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> builders = new();
        internal static readonly List<Scene> loaded = new();
        internal static Scene active, building;
        static readonly Queue<(AsyncOperation, Action)> pending = new();

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            LoadSceneAsync(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Queue(() =>
        {
            if (mode == LoadSceneMode.Single)
                loaded.ToList().ForEach(Unload);
            var scene = building = new Scene { name = sceneName };
            loaded.Add(scene);
            active ??= scene;
            builders[sceneName]();
            building = null;
            Engine.objects.Where(o => o.scene == scene).ToList().ForEach(Engine.Refresh);
        });

        public static AsyncOperation UnloadSceneAsync(Scene scene) => Queue(() => Unload(scene));
        public static Scene GetActiveScene() => active;
        /// <summary>
        /// No match gives null here; Unity's Scene is a struct and gives an invalid one.
        /// </summary>
        public static Scene GetSceneByName(string name) => loaded.Find(s => s.name == name);

        /// <summary>
        /// Accepts any scene and always returns true; Unity returns false for a scene that is not
        /// loaded.
        /// </summary>
        public static bool SetActiveScene(Scene scene)
        {
            active = scene;
            return true;
        }

        static void Unload(Scene scene)
        {
            Engine.objects.Where(o => o.scene == scene).ToList().ForEach(Engine.Kill);
            loaded.Remove(scene);
            if (active == scene)
                active = loaded.FirstOrDefault();
        }

        static AsyncOperation Queue(Action action)
        {
            var op = new AsyncOperation();
            pending.Enqueue((op, action));
            return op;
        }

        internal static void Flush()
        {
            while (pending.TryDequeue(out var p))
            {
                p.Item2();
                p.Item1.isDone = true;
            }
        }

        internal static void Reset()
        {
            loaded.Clear();
            pending.Clear();
            active = building = null;
        }
    }
}
