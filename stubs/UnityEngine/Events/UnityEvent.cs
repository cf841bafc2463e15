// Stand-in for Unity's UnityEvent, UnityEvent<T0> and the UnityAction delegates (UnityEngine.Events):
// listener lists that are invoked in the order they were added. Listeners added in code (AddListener) are
// not copied by Instantiate; persistent ones (the inspector's, here AddPersistentListener) are, and
// point at the clone's own objects.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [Serializable]
        class PersistentCall { public Object target; public string method; public object argument; }

        List<PersistentCall> persistent = new List<PersistentCall>();
        protected List<Delegate> listeners = new List<Delegate>();

        // stand-in API: like a call wired in the inspector: target's method (by name) runs on Invoke, with
        // the event's argument, or the given fixed argument, if it takes one.
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            persistent.Add(new PersistentCall { target = target, method = methodName, argument = argument });
        }

        protected void InvokePersistent(object arg)
        {
            foreach (var c in persistent.ToArray())
            {
                if (c.target == null) continue;
                foreach (var m in c.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name != c.method || n > 1) continue;
                    try { m.Invoke(c.target, n == 0 ? null : new[] { c.argument ?? arg }); }
                    catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
                    break;
                }
            }
        }

        protected void Add(Delegate d) { if (d != null) listeners.Add(d); }
        protected void Remove(Delegate d) { int i = listeners.LastIndexOf(d); if (i >= 0) listeners.RemoveAt(i); }
        public void RemoveAllListeners() { listeners.Clear(); }
        // Copy so that a listener may add or remove listeners while the event runs.
        protected Delegate[] Snapshot() { return listeners.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { InvokePersistent(null); foreach (var d in Snapshot()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }
}
