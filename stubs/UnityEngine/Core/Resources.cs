// Stand-in for Unity's Resources and ScriptableObject (UnityEngine). ScriptableObjects are read from
// JSON files under <output>/Resources/<path>.json by field name (the file's optional "$type" names the
// class); prefabs come from builders the host registers (stand-in API RegisterPrefab), are built once
// as inactive assets outside every scene, and Instantiate clones them. Other asset types load as null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Create(typeof(T), true);
        public static ScriptableObject CreateInstance(Type type) => Create(type, true);

        internal static ScriptableObject Create(Type type, bool messages)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.FillDefaults(so);
            if (messages) so.SendCreated();
            return so;
        }
        // Awake and OnEnable, as Unity sends them when the object is created or loaded.
        internal void SendCreated()
        {
            foreach (var n in new[] { "Awake", "OnEnable" })
                for (var t = GetType(); t != typeof(ScriptableObject); t = t.BaseType)
                {
                    var m = t.GetMethod(n, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (m == null) continue;
                    try { m.Invoke(this, null); } catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
                    break;
                }
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        // stand-in API: Resources.Load(path) of a GameObject builds it with `build` (once, as an asset).
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[Norm(path)] = build; cache.Remove(Norm(path)); }

        static string Norm(string path) => path.Replace('\\', '/').Trim('/');

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Norm(path);
            var type = systemTypeInstance ?? typeof(Object);
            var asset = LoadAsset(path, type);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return asset != null && type.IsInstanceOfType(asset) ? asset : null;
        }

        static Object LoadAsset(string path, Type type)
        {
            if (cache.TryGetValue(path, out var hit) && Object.Alive(hit) && (type.IsInstanceOfType(hit) || hit is GameObject)) return hit;
            Object asset = null;
            if (prefabBuilders.TryGetValue(path, out var build) && (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)))
            {
                EngineLoop.buildingAsset++;
                try { asset = build(); }
                finally { EngineLoop.buildingAsset--; }
                if (asset != null) asset.name = Path.GetFileName(path);
            }
            else if (File.Exists(Path.Combine(Root, path + ".json")))
                asset = LoadScriptable(Path.Combine(Root, path + ".json"), type);
            if (asset != null) cache[path] = asset;
            return asset;
        }

        static Object LoadScriptable(string file, Type requested)
        {
            string json = File.ReadAllText(file);
            Type type = null;
            string[] keys;
            using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) return null;
                if (doc.RootElement.TryGetProperty("$type", out var t) && t.ValueKind == JsonValueKind.String) type = FindType(t.GetString());
                keys = doc.RootElement.EnumerateObject().Select(p => p.Name).Where(n => n != "$type").ToArray();
            }
            if (type == null && typeof(ScriptableObject).IsAssignableFrom(requested) && !requested.IsAbstract) type = requested;
            if (type == null)
            {   // no "$type": the one ScriptableObject class whose fields hold every key of the file
                var fits = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                    .Where(t => !t.IsAbstract && typeof(ScriptableObject).IsAssignableFrom(t) && requested.IsAssignableFrom(t))
                    .Where(t => { var names = Serializer.Fields(t).Select(f => f.Name).ToList(); return keys.All(names.Contains); }).Take(2).ToList();
                if (fits.Count == 1) type = fits[0];
            }
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            var so = ScriptableObject.Create(type, false);
            JsonUtility.FromJsonOverwrite(json, so);
            so.name = Path.GetFileNameWithoutExtension(file);
            so.SendCreated();
            return so;
        }

        static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(name, false);
                if (t != null) return t;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Norm(path);
            var paths = new SortedSet<string>(StringComparer.Ordinal);
            string dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories))
                {
                    var rel = Path.GetRelativePath(Root, f).Replace('\\', '/');
                    paths.Add(rel.Substring(0, rel.Length - ".json".Length));
                }
            foreach (var p in prefabBuilders.Keys)
                if (path.Length == 0 || p.StartsWith(path + "/", StringComparison.Ordinal)) paths.Add(p);
            return paths.Select(p => Load(p, systemTypeInstance)).Where(o => o != null).ToArray();
        }

        /// <summary>
        /// Only the cache entry is dropped, so the next Load builds or reads a fresh asset; the
        /// object itself stays alive, unlike Unity, which unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var kv in cache.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).ToArray()) cache.Remove(kv.Key);
        }
        /// <summary>
        /// The operation is already finished and nothing is freed, unlike Unity, which unloads
        /// unreferenced assets in the background.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }

        internal static void ResetCache()
        {
            foreach (var o in cache.Values) if (o is GameObject g) g.DestroyTree(); else o.destroyed = true;
            cache.Clear();
        }
    }
}
