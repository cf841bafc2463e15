// Stand-in for Unity's Object (UnityEngine): identity, "destroyed equals null", Destroy,
// Instantiate (clones a GameObject tree with its components), DontDestroyOnLoad, FindObjectsOfType.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        /// <summary>
        /// Instance IDs here count up from 1 for every object, including ones made at runtime,
        /// while Unity gives objects created at runtime negative IDs.
        /// </summary>
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        string m_name = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_name;
        internal virtual void SetName(string value) => m_name = value ?? "";
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => id;
        public override string ToString() => Alive(this) ? name + " (" + GetType().FullName + ")" : "null";

        internal static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null) return !Alive(b);
            if ((object)b == null) return !Alive(a);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => id;

        // ---- destruction ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            EngineLoop.pendingDestroys.Add((obj, EngineLoop.time + Math.Max(0f, t)));
        }
        public static void DestroyImmediate(Object obj) { if (Alive(obj)) DestroyNow(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (!Alive(obj)) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Transform tr) Debug.LogError("Destroying the Transform of '" + tr.name + "' is not allowed; destroy its GameObject.");
            else if (obj is Component c) c.DestroyComponent();
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is GameObject g ? g : (target as Component)?.gameObject;
            if (!Alive(go) || go.isAsset) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects."); return; }
            go.ownScene = SceneManagement.SceneManager.dontDestroyScene;
        }

        // ---- finding ----
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindAll(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindAll(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => FindAll(type).ToArray();
        static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var go in EngineLoop.objects.ToArray())
            {
                if (!Alive(go) || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray())
                    if (Alive(c) && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- instantiation ----
        public static Object Instantiate(Object original) => Clone(original, null, false, null);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, (position, rotation));
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, (position, rotation));
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, true, (position, rotation));

        static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 p, Quaternion r)? pose)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject srcRoot = original is GameObject g ? g : (original as Component)?.gameObject;
            if (srcRoot == null)
            {   // a ScriptableObject or other plain asset: copy its fields
                var copy = original is ScriptableObject ? ScriptableObject.Create(original.GetType(), false) : (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                Serializer.CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            EngineLoop.defer++;
            GameObject root;
            try
            {
                var pairs = new List<(Component src, Component dst)>();
                root = CloneTree(srcRoot, map, pairs);
                foreach (var (src, dst) in pairs) Serializer.CopyFields(src, dst, map);
                root.name = srcRoot.name + "(Clone)";
                Transform t = root.transform, st = srcRoot.transform;
                if (pose.HasValue)
                {
                    t.SetParent(parent, false);
                    t.SetPositionAndRotation(pose.Value.p, pose.Value.r);
                }
                else if (parent != null && worldStays)
                {
                    t.SetParent(parent, false);
                    t.SetPositionAndRotation(st.position, st.rotation);
                }
                else t.SetParent(parent, false);
            }
            finally { EngineLoop.defer--; }
            GameObject.Activate(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name);
            map[src] = go;
            go.tag = src.tag; go.layer = src.layer; go.activeSelfFlag = src.activeSelf; go.hideFlags = src.hideFlags;
            if (src.transform is RectTransform) go.AddComponentRaw(typeof(RectTransform));
            Transform st = src.transform, t = go.transform;
            map[st] = t;
            pairs.Add((st, t));
            t.localPositionRaw = st.localPosition; t.localRotationRaw = st.localRotation; t.localScaleRaw = st.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || !Alive(c)) continue;
                var copy = go.AddComponentRaw(c.GetType());
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in st.children.ToArray())
                CloneTree(child.gameObject, map, pairs).transform.SetParent(t, false);
            return go;
        }
    }
}
