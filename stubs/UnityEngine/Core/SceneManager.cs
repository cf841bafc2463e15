// Stand-in for Unity's SceneManager, Scene and LoadSceneMode (UnityEngine.SceneManagement).
// A scene is a builder registered by the host (stand-in API RegisterScene); a load takes effect at the
// end of the frame: everything not marked DontDestroyOnLoad is destroyed, then the builder runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneInfo
    {
        public string name; public int buildIndex; public bool isLoaded = true;
    }

    public struct Scene
    {
        readonly SceneInfo info;
        internal Scene(SceneInfo info) { this.info = info; }
        public string name => info?.name;
        public int buildIndex => info?.buildIndex ?? -1;
        public bool isLoaded => info != null && info.isLoaded;
        public static bool operator ==(Scene a, Scene b) => a.info == b.info;
        public static bool operator !=(Scene a, Scene b) => a.info != b.info;
        public override bool Equals(object o) => o is Scene s && s.info == info;
        public override int GetHashCode() => info?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> registered = new List<(string, Action)>();
        static readonly List<(int index, LoadSceneMode mode, AsyncOperation op)> pending = new List<(int, LoadSceneMode, AsyncOperation)>();
        /// <summary>
        /// Until the first load runs, the active scene has an empty name and build index -1, unlike
        /// Unity, where the first scene of the build is already loaded and active at start.
        /// </summary>
        internal static SceneInfo active = new SceneInfo { name = "", buildIndex = -1 };
        internal static SceneInfo dontDestroyScene = new SceneInfo { name = "DontDestroyOnLoad", buildIndex = -1 };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // stand-in API: the scene `name` is built by `build`; its build index is the registration order.
        public static void RegisterScene(string name, Action build)
        {
            int i = registered.FindIndex(r => r.name == name);
            // A name registered again keeps its first build index, and only its builder is
            // replaced.
            if (i >= 0) registered[i] = (name, build); else registered.Add((name, build));
        }

        public static Scene GetActiveScene() => new Scene(active);

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(Index(sceneName), mode, sceneName);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Queue(sceneBuildIndex, mode, "#" + sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(Index(sceneName), mode, sceneName);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Queue(sceneBuildIndex, mode, "#" + sceneBuildIndex);

        static int Index(string name) => registered.FindIndex(r => r.name == name);
        static AsyncOperation Queue(int index, LoadSceneMode mode, string what)
        {
            if (index < 0 || index >= registered.Count)
            {
                Debug.LogError("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation();
            pending.Add((index, mode, op));
            return op;
        }

        // Called by EngineLoop at the end of a frame.
        internal static void RunPendingLoads()
        {
            while (pending.Count > 0)
            {
                var (index, mode, op) = pending[0];
                pending.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var g in EngineLoop.objects.ToArray())
                        if (!g.destroyed && g.transform.parent == null && g.ownScene != dontDestroyScene) Object.DestroyNow(g);
                    active.isLoaded = false;
                    EngineLoop.pendingDestroys.RemoveAll(p => !Object.Alive(p.obj));
                }
                var info = new SceneInfo { name = registered[index].name, buildIndex = index };
                var previous = active;
                active = info;
                EngineLoop.defer++;
                try { registered[index].build(); }
                catch (Exception e) { Debug.LogException(e); }
                finally { EngineLoop.defer--; }
                if (mode == LoadSceneMode.Additive) active = previous;
                foreach (var g in EngineLoop.objects.ToArray())
                    if (!g.destroyed && g.transform.parent == null && g.ownScene == info) GameObject.Activate(g);
                op.Finish();
                sceneLoaded?.Invoke(new Scene(info), mode);
            }
        }

        internal static void ResetScenes()
        {
            pending.Clear();
            sceneLoaded = null;
            active = new SceneInfo { name = "", buildIndex = -1 };
            dontDestroyScene = new SceneInfo { name = "DontDestroyOnLoad", buildIndex = -1 };
        }
    }
}
