// Stand-in for Unity's coroutine types (UnityEngine): Coroutine, YieldInstruction, WaitForSeconds,
// WaitForSecondsRealtime, WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction, WaitUntil,
// WaitWhile and AsyncOperation. EngineLoop resumes them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A coroutine keeps a stack of enumerators, so a yielded IEnumerator (a CustomYieldInstruction
    /// among them) runs nested before its caller resumes. An exception is logged and ends the
    /// coroutine. In the update phase, a yielded value resumes it only from the next frame on.
    /// WaitForSeconds waits on scaled time, a Coroutine until it ends and an AsyncOperation until
    /// isDone. Null or any other value resumes at the next update.
    /// </summary>
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;          // what the coroutine waits for
        internal double due;           // for WaitForSeconds, in scaled time
        internal int frame, fixedStep; // frame and fixed step of the last yield
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }

        // Runs until the next yield; a yielded IEnumerator (also a CustomYieldInstruction) runs nested.
        internal void Advance()
        {
            EngineLoop.BeforeMessage?.Invoke(owner);
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                wait = y;
                frame = Time.frameCount;
                fixedStep = EngineLoop.fixedSteps;
                if (y is WaitForSeconds w) due = EngineLoop.time + w.seconds;
                return;
            }
        }

        // Whether the update phase may resume it now.
        internal bool ReadyInUpdate()
        {
            if (wait is WaitForEndOfFrame || wait is WaitForFixedUpdate) return false;
            if (frame >= Time.frameCount) return false;
            if (wait is WaitForSeconds) return EngineLoop.time >= due;
            if (wait is Coroutine c) return c.done;
            if (wait is AsyncOperation op) return op.isDone;
            return true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartupRaw + waitTime;
                if (Time.realtimeSinceStartupRaw < until) return true;
                until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        internal void Finish() { isDone = true; progress = 1f; }
    }
}
