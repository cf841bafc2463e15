// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine): the life cycle
// (Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, found by name like
// Unity does), Invoke and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A component enters the life cycle through EngineActivate, which runs Awake once and then
    /// OnEnable if it is enabled, not destroyed and active in the hierarchy. EngineDeactivate runs
    /// OnDisable only after a matching OnEnable. Destroying runs those hooks, then OnDestroy only
    /// if Awake ran, removes the component from its object and ends its coroutines. Messages are
    /// parameterless methods found by name in the script type and its bases below MonoBehaviour,
    /// cached per type. Any message that returns IEnumerator starts as a coroutine, unlike Unity,
    /// which allows this for Start but reports an error for Awake or Update.
    /// </summary>
    public class Component : Object
    {
        internal GameObject gameObjectRaw;
        internal bool awoken, enabledState;     // Awake has run; OnEnable has run without a later OnDisable

        public GameObject gameObject => gameObjectRaw;
        public Transform transform => gameObjectRaw?.transform;
        public string tag { get => gameObjectRaw.tag; set => gameObjectRaw.tag = value; }
        internal override string GetName() => gameObjectRaw != null ? gameObjectRaw.name : base.GetName();
        internal override void SetName(string value) { if (gameObjectRaw != null) gameObjectRaw.name = value; else base.SetName(value); }
        public bool CompareTag(string tag) => gameObjectRaw.tag == tag;

        public T GetComponent<T>() => gameObjectRaw.GetComponent<T>();
        public Component GetComponent(Type type) => gameObjectRaw.GetComponent(type);
        public T[] GetComponents<T>() => gameObjectRaw.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObjectRaw.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => gameObjectRaw.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObjectRaw.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectRaw.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObjectRaw.GetComponentInParent<T>();

        // Life-cycle hooks for stand-ins (MonoBehaviour sends the script messages; other stand-ins may override).
        internal virtual bool EnabledFlag => true;
        internal virtual void OnEngineAwake() { }
        internal virtual void OnEngineEnable() { }
        internal virtual void OnEngineDisable() { }
        internal virtual void OnEngineDestroy() { }

        internal void EngineActivate()
        {
            if (!awoken) { awoken = true; OnEngineAwake(); }
            if (!destroyed && EnabledFlag && !enabledState && gameObjectRaw.activeInHierarchy) { enabledState = true; OnEngineEnable(); }
        }
        internal void EngineDeactivate()
        {
            if (enabledState) { enabledState = false; OnEngineDisable(); }
        }
        internal void DestroyComponent()
        {
            if (destroyed) return;
            EngineDeactivate();
            if (awoken) OnEngineDestroy();
            destroyed = true;
            gameObjectRaw.components.Remove(this);
            if (this is MonoBehaviour mb) EngineLoop.StopCoroutines(null, mb);
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (destroyed || gameObjectRaw == null || !gameObjectRaw.activeInHierarchy) return;
                if (!value) EngineDeactivate();
                else if (EngineLoop.defer == 0) EngineActivate();
            }
        }
        internal void SetEnabledRaw(bool value) => m_enabled = value;
        internal override bool EnabledFlag => m_enabled;
        public bool isActiveAndEnabled => m_enabled && !destroyed && gameObjectRaw != null && gameObjectRaw.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Script messages, looked up by name (any visibility, inherited) once per type.
        internal sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit;
        }
        static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();
        Messages msgs;
        internal Messages Msgs
        {
            get
            {
                if (msgs != null) return msgs;
                var t = GetType();
                if (!messageCache.TryGetValue(t, out msgs))
                {
                    msgs = new Messages();
                    foreach (var f in typeof(Messages).GetFields()) f.SetValue(msgs, FindMethod(t, f.Name, 0));
                    messageCache[t] = msgs;
                }
                return msgs;
            }
        }
        internal static MethodInfo FindMethod(Type t, string name, int args)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args) return m;
            return null;
        }

        // Runs a message; an exception is logged like Unity does. A message that returns IEnumerator runs as a coroutine.
        internal void Call(MethodInfo m, object[] args = null)
        {
            if (m == null) return;
            EngineLoop.BeforeMessage?.Invoke(this);
            try
            {
                var r = m.Invoke(this, args);
                if (r is IEnumerator e && !destroyed) StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
        }

        internal override void OnEngineAwake() { EngineLoop.behaviours.Add(this); Call(Msgs.Awake); }
        internal override void OnEngineEnable() => Call(Msgs.OnEnable);
        internal override void OnEngineDisable() => Call(Msgs.OnDisable);
        internal override void OnEngineDestroy() { CancelInvoke(); Call(Msgs.OnDestroy); }
        internal void EngineStart() { started = true; Call(Msgs.Start); }

        public static void print(object message) => Debug.Log(message);

        // ---- Invoke ----
        public void Invoke(string methodName, float time)
        {
            var m = FindMethod(GetType(), methodName, 0);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called."); return; }
            EngineLoop.invokes.Add(new EngineLoop.InvokeEntry { owner = this, name = methodName, method = m, due = EngineLoop.time + time });
        }
        public void CancelInvoke() => EngineLoop.invokes.RemoveAll(i => i.owner == (object)this);
        public void CancelInvoke(string methodName) => EngineLoop.invokes.RemoveAll(i => i.owner == (object)this && i.name == methodName);

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (destroyed || gameObjectRaw == null || !gameObjectRaw.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            co.Advance();
            if (!co.done) EngineLoop.coroutines.Add(co);
            return co;
        }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = FindMethod(GetType(), methodName, 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
        public void StopAllCoroutines() => EngineLoop.StopCoroutines(null, this);
    }
}
