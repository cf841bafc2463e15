// Stand-in for Unity's GameObject (UnityEngine): components, activation (Awake/OnEnable/OnDisable),
// tags, layers, look-up by name and tag, scene membership.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Activation runs Awake once and then OnEnable for each component, parents before children. It
    /// stops partway if a message leaves the object inactive, and it does nothing while
    /// EngineLoop.defer is nonzero. Deactivation runs OnDisable and ends the tree's coroutines.
    /// Objects built while an asset is being made are never active, never found by look-up and
    /// belong to no scene. Adding RectTransform swaps it in for the Transform at the same index.
    /// Any string works as a tag, so setting or searching an undefined tag gives no error here,
    /// unlike Unity, which throws.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal readonly bool isAsset;          // part of a Resources prefab: never live, never updated
        internal SceneInfo ownScene;             // meaningful on roots; children take their root's
        Transform m_transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = EngineLoop.buildingAsset > 0;
            m_transform = new Transform();
            Attach(m_transform);
            if (!isAsset) { ownScene = SceneManager.active; EngineLoop.objects.Add(this); }
            if (components != null) foreach (var t in components) AddComponent(t);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool CompareTag(string tag) => this.tag == tag;
        public Scene scene => new Scene(isAsset ? null : transform.root.gameObject.ownScene);

        // ---- activation ----
        public bool activeSelf => activeSelfFlag;
        internal bool ActiveChain => activeSelfFlag && (m_transform.parent == null || m_transform.parent.gameObject.ActiveChain);
        public bool activeInHierarchy => !isAsset && !destroyed && ActiveChain;

        public void SetActive(bool value)
        {
            if (value == activeSelfFlag || destroyed) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            if (!was && activeInHierarchy) Activate(this);
            else if (was && !activeInHierarchy) Deactivate(this);
        }

        // Awake (once) and OnEnable for every component of a tree that is now active in the hierarchy.
        internal static void Activate(GameObject go)
        {
            if (EngineLoop.defer > 0 || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (Alive(c)) c.EngineActivate();
            }
            foreach (var child in go.m_transform.children.ToArray())
                if (Alive(child) && child.gameObject.activeSelfFlag) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (Alive(c)) c.EngineDeactivate();
            EngineLoop.StopCoroutines(go, null);
            foreach (var child in go.m_transform.children.ToArray())
                if (Alive(child) && child.gameObject.activeSelfFlag) Deactivate(child.gameObject);
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            if (activeInHierarchy) Deactivate(this);
            foreach (var child in m_transform.children.ToArray()) child.gameObject.DestroyTree();
            foreach (var c in components.ToArray()) if (!(c is Transform)) c.DestroyComponent();
            if (m_transform.parent != null) m_transform.parent.children.Remove(m_transform);
            m_transform.parentRaw = null;
            m_transform.destroyed = true;
            destroyed = true;
        }

        // ---- components ----
        void Attach(Component c) { c.gameObjectRaw = this; components.Add(c); }

        // Creates and attaches a component without running any of its messages.
        internal Component AddComponentRaw(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_transform is RectTransform))
                {
                    var rt = new RectTransform();
                    rt.gameObjectRaw = this;
                    m_transform.ReplaceWith(rt);
                    components[components.IndexOf(m_transform)] = rt;
                    m_transform = rt;
                }
                return m_transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Serializer.FillDefaults(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (destroyed) return null;
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in req.types)
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = AddComponentRaw(componentType);
            if (activeInHierarchy && EngineLoop.defer == 0) c.EngineActivate();
            return c;
        }

        public T GetComponent<T>() { foreach (var c in components) if (Alive(c) && c is T t) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (var c in components) if (Alive(c) && type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() => components.Where(c => Alive(c)).OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) { var a = InChildren<T>(includeInactive, true); return a.Count > 0 ? a[0] : default(T); }
        public T[] GetComponentsInChildren<T>() => InChildren<T>(false, false).ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren<T>(includeInactive, false).ToArray();

        List<T> InChildren<T>(bool includeInactive, bool first)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive, first);
            return list;
        }
        static void Collect<T>(GameObject go, List<T> list, bool includeInactive, bool first)
        {
            if (!includeInactive && !go.ActiveChain) return;
            foreach (var c in go.components) if (Alive(c) && c is T t) { list.Add(t); if (first) return; }
            foreach (var child in go.m_transform.children)
            {
                Collect(child.gameObject, list, includeInactive, first);
                if (first && list.Count > 0) return;
            }
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = m_transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.ActiveChain)
                    foreach (var c in t.gameObject.components) if (Alive(c) && c is T r) return r;
            return default(T);
        }

        // ---- look-up ----
        static IEnumerable<GameObject> Live => EngineLoop.objects.ToArray().Where(g => Alive(g) && g.activeInHierarchy);
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int i = path.IndexOf('/');
                string head = i < 0 ? path : path.Substring(0, i);
                foreach (var g in Live)
                {
                    if (g.transform.parent != null || g.name != head) continue;
                    if (i < 0) return g;
                    var t = g.transform.Find(path.Substring(i + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Live.FirstOrDefault(g => g.name == name);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => Live.FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Live.Where(g => g.tag == tag).ToArray();
    }
}
