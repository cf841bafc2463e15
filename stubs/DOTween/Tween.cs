// Stand-in for DOTween's core (DG.Tweening): DOTween, Tween, Tweener, Sequence, Ease, LoopType, TweenCallback
// and the settings extensions. Real: tweens advance on each engine frame (scaled or unscaled time), with
// delay, ease, loops, OnComplete and a rewind when played backwards to the start; a tween whose target
// was destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only some of DOTween's eases are offered; the library also has Elastic, Bounce, Expo and
    /// Circ eases, which cannot be chosen here.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InBack, OutBack, InOutBack }
    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// Only Sequence() is offered here, whereas DOTween also has To, Kill and KillAll.
    /// </summary>
    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();
        static DOTween()
        {
            EngineLoop.FrameUpdate += Update;
            EngineLoop.Resetting += () => active.Clear();
        }

        public static Sequence Sequence() { return Add(new Sequence()); }
        internal static T Add<T>(T t) where T : Tween { active.Add(t); return t; }
        internal static void Remove(Tween t) { active.Remove(t); }

        static void Update()
        {
            foreach (var t in active.ToArray())
            {
                if (!t.playing || !active.Contains(t)) continue;
                if (t.TargetGone) { active.Remove(t); continue; }
                float dt = (t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime) * t.timeScale;
                float time = t.time + (t.isBackwards ? -dt : dt);
                if (t.loops >= 0 && time >= t.Full) time = t.Full;
                t.Goto(Math.Max(0f, time));
                if (t.isBackwards ? t.time <= 0f : t.loops >= 0 && t.time >= t.Full)
                {
                    t.playing = false;
                    if (t.isBackwards) t.onRewind?.Invoke();
                    if (!t.isBackwards && t.autoKill) active.Remove(t);
                }
            }
        }

        internal static float Evaluate(Ease ease, float x)
        {
            const float s = 1.70158f, s2 = s * 1.525f;
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.InSine: return 1f - (float)Math.Cos(x * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * x) - 1f) / 2f;
                case Ease.InQuad: return x * x;
                case Ease.InOutQuad: return x < 0.5f ? 2f * x * x : 1f - 2f * (1f - x) * (1f - x);
                case Ease.InCubic: return x * x * x;
                case Ease.OutCubic: return 1f - (1f - x) * (1f - x) * (1f - x);
                case Ease.InOutCubic: return x < 0.5f ? 4f * x * x * x : 1f - 4f * (1f - x) * (1f - x) * (1f - x);
                case Ease.InBack: return x * x * ((s + 1f) * x - s);
                case Ease.OutBack: { float y = x - 1f; return 1f + y * y * ((s + 1f) * y + s); }
                case Ease.InOutBack:
                    return x < 0.5f ? (2f * x) * (2f * x) * ((s2 + 1f) * 2f * x - s2) / 2f
                        : ((2f * x - 2f) * (2f * x - 2f) * ((s2 + 1f) * (2f * x - 2f) + s2) + 2f) / 2f;
                default: return 1f - (1f - x) * (1f - x); // OutQuad, DOTween's default ease
            }
        }
    }

    public abstract class Tween
    {
        public float timeScale = 1f;
        public bool isBackwards;
        internal float duration, delay, time;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool playing = true, autoKill = true, unscaled, started, completed;
        internal TweenCallback onComplete, onRewind;

        internal float Full => delay + duration * Math.Max(loops, 1);
        internal abstract bool TargetGone { get; }
        internal abstract void Render(float fraction);

        // Shows the tween at local time t (delay included); OnComplete runs when the end is first reached going forward.
        internal void Goto(float t)
        {
            bool forward = t >= time;
            time = t;
            float p = t - delay;
            if (p < 0f && !started) return;
            started = true;
            p = Math.Max(p, 0f);
            int loop = duration > 0f ? (int)(p / duration) : 0;
            bool atEnd = loops >= 0 && t >= Full;
            if (atEnd) loop = Math.Max(loops, 1) - 1;
            float f = atEnd || duration <= 0f ? 1f : (p - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1f - f;
            Render(f);
            if (atEnd && forward && !completed) { completed = true; onComplete?.Invoke(); }
            if (!atEnd) completed = false;
        }
    }

    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly Func<Action<float>> startup;
        Action<float> setter;

        // startup runs when the tween first starts (after its delay): it reads the start value and returns the setter.
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            this.target = target; this.duration = duration; this.startup = startup;
        }
        internal override bool TargetGone => (object)target != null && target == null;
        internal override void Render(float fraction)
        {
            if (setter == null) setter = startup();
            setter(DOTween.Evaluate(ease, fraction));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> children = new List<KeyValuePair<float, Tween>>();
        internal Sequence() { ease = Ease.Linear; }

        /// <summary>
        /// Append is the only way to build a sequence here; DOTween's Sequence also has Join,
        /// Insert, Prepend and AppendInterval.
        /// </summary>
        public Sequence Append(Tween t)
        {
            DOTween.Remove(t);
            children.Add(new KeyValuePair<float, Tween>(duration, t));
            duration += t.Full;
            return this;
        }

        internal override bool TargetGone => children.Exists(c => c.Value.TargetGone);
        internal override void Render(float fraction)
        {
            float p = DOTween.Evaluate(ease, fraction) * duration;
            foreach (var c in children)
                if (p >= c.Key || c.Value.started) c.Value.Goto(Math.Min(Math.Max(p - c.Key, 0f), c.Value.Full));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    /// <summary>
    /// Empty here, unlike DOTween, whose TweenExtensions has Play, Pause, Restart, Complete and
    /// Kill for a tween.
    /// </summary>
    public static class TweenExtensions
    {
    }
}
