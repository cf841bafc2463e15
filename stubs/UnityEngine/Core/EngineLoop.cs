// Stand-in for Unity's player loop and Time (UnityEngine). EngineLoop is stand-in API: the host and
// tests step frames of a fixed length (deterministic), and other stand-ins hook its events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Time moves only when Step is called. Each frame adds FrameLength to unscaled time and
    /// FrameLength times timeScale to scaled time, so deltaTime is constant and real time follows
    /// this clock, not the wall clock. A frame runs pending Starts, then as many fixed steps as fit
    /// into the new scaled time: six frames of 1/60 s run five steps of 0.02 s, none in the first.
    /// Then come Starts again, Update, update-phase coroutines, due Invokes, FrameUpdate,
    /// LateUpdate and end-of-frame coroutines. After that, due destroys, scene loads,
    /// OnApplicationQuit once after Quit and FrameEnd run, and then frameCount rises.
    /// </summary>
    public static class Time
    {
        internal static float dt, udt, scale = 1f;
        internal static bool inFixed;
        public static float time => (float)(inFixed ? EngineLoop.fixedTime : EngineLoop.time);
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float unscaledTime => (float)EngineLoop.unscaledTime;
        public static float unscaledDeltaTime => udt;
        public static float fixedTime => (float)EngineLoop.fixedTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale
        {
            get => scale;
            set { if (value < 0f) throw new ArgumentException("Time.timeScale is out of range."); scale = value; }
        }
        internal static double realtimeSinceStartupRaw => EngineLoop.unscaledTime;
        public static int frameCount { get; internal set; }
    }

    public static class EngineLoop   // stand-in API
    {
        public static float FrameLength = 1f / 60f;           // unscaled length of one frame, seconds
        public static event Action FrameUpdate;               // after Update (and coroutines, Invokes), before LateUpdate
        public static event Action FixedStepEnd;              // after the FixedUpdates of each fixed step
        public static event Action FrameEnd;                  // at the very end of each frame
        public static event Action Resetting;                 // Reset(): stand-ins clear their static state
        public static Action<MonoBehaviour> BeforeMessage;    // before each message a behaviour runs (a host sets the owner's scope)

        internal static double time, unscaledTime, fixedTime;
        internal static int fixedSteps, defer, buildingAsset;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double due)> pendingDestroys = new List<(Object, double)>();
        internal sealed class InvokeEntry { public MonoBehaviour owner; public string name; public System.Reflection.MethodInfo method; public double due; }
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static bool quitSent;

        public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }
        public static void RunFor(float seconds) { double end = unscaledTime + seconds - 1e-6; while (unscaledTime < end) Step(); }

        public static void Step()
        {
            Time.udt = FrameLength;
            Time.dt = FrameLength * Time.scale;
            unscaledTime += Time.udt;
            time += Time.dt;

            RunStarts();
            while (fixedTime + Time.fixedDeltaTime <= time + 1e-9)
            {
                fixedTime += Time.fixedDeltaTime;
                fixedSteps++;
                Time.inFixed = true;
                try
                {
                    foreach (var mb in Snapshot()) if (mb.started && mb.isActiveAndEnabled) mb.Call(mb.Msgs.FixedUpdate);
                    FixedStepEnd?.Invoke();
                    foreach (var co in coroutines.ToArray())
                        if (Runnable(co) && co.wait is WaitForFixedUpdate && co.fixedStep < fixedSteps) co.Advance();
                }
                finally { Time.inFixed = false; }
            }
            RunStarts();
            // Those active and enabled when the pass begins: one switched on during it updates from the next frame.
            var updating = Snapshot().Where(mb => mb.started && mb.isActiveAndEnabled).ToArray();
            foreach (var mb in updating) if (mb.isActiveAndEnabled) mb.Call(mb.Msgs.Update);
            foreach (var co in coroutines.ToArray()) if (Runnable(co) && co.ReadyInUpdate()) co.Advance();
            RunInvokes();
            FrameUpdate?.Invoke();
            foreach (var mb in Snapshot()) if (mb.started && mb.isActiveAndEnabled) mb.Call(mb.Msgs.LateUpdate);
            foreach (var co in coroutines.ToArray()) if (Runnable(co) && co.wait is WaitForEndOfFrame) co.Advance();
            coroutines.RemoveAll(c => c.done || !Object.Alive(c.owner));
            RunDestroys();
            SceneManager.RunPendingLoads();
            if (Application.quitRequested && !quitSent)
            {
                quitSent = true;
                foreach (var mb in Snapshot()) mb.Call(mb.Msgs.OnApplicationQuit);
            }
            FrameEnd?.Invoke();
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            Time.frameCount++;
        }

        static MonoBehaviour[] Snapshot() => behaviours.ToArray();
        static bool Runnable(Coroutine co) => !co.done && Object.Alive(co.owner);

        static void RunStarts()
        {
            foreach (var mb in Snapshot())
                if (!mb.started && mb.isActiveAndEnabled) mb.EngineStart();
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.OrderBy(i => i.due).ToArray())
            {
                if (!invokes.Contains(inv) || inv.due > time) continue;
                if (!Object.Alive(inv.owner)) { invokes.Remove(inv); continue; }
                invokes.Remove(inv);
                inv.owner.Call(inv.method);
            }
        }

        static void RunDestroys()
        {
            while (true)
            {
                int i = pendingDestroys.FindIndex(p => p.due <= time + 1e-9);
                if (i < 0) break;
                var obj = pendingDestroys[i].obj;
                pendingDestroys.RemoveAt(i);
                Object.DestroyNow(obj);
            }
            pendingDestroys.RemoveAll(p => !Object.Alive(p.obj));
        }

        internal static void StopCoroutines(GameObject go, MonoBehaviour mb)
        {
            foreach (var co in coroutines)
                if ((object)co.owner == mb || (go != null && (object)co.owner.gameObjectRaw == go)) co.done = true;
        }

        public static void Reset()
        {
            // Like Unity's player quitting, live objects get OnDisable and OnDestroy before they go.
            foreach (var g in objects.ToArray()) if (!g.destroyed && !g.isAsset && g.transform.parent == null) Object.DestroyNow(g);
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); pendingDestroys.Clear(); invokes.Clear();
            time = unscaledTime = fixedTime = 0;
            fixedSteps = defer = buildingAsset = 0;
            Time.dt = Time.udt = 0f; Time.scale = 1f; Time.fixedDeltaTime = 0.02f; Time.frameCount = 0; Time.inFixed = false;
            quitSent = false;
            Application.quitRequested = false;
            SceneManager.ResetScenes();
            Resources.ResetCache();
            PlayerPrefs.ResetCache();
            BeforeMessage = null;
            Resetting?.Invoke();
        }
    }
}
