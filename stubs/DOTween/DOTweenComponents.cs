// Stand-in for DOTween Pro's DOTweenPath and DOTweenAnimation components (DG.Tweening). DOTweenPath is real:
// it moves its transform from where it stands through the waypoints (straight segments, even speed).
// DOTweenAnimation is plain: its tween runs over its duration but animates no property (no inspector setup);
// its onRewind event is raised when the tween, played backwards, is back at its start.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();
        public float duration = 1f, delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool isLocal, autoPlay = true;
        Tween made;

        // Made on first use or at Start, so values set after AddComponent count. Kept when complete (never killed).
        public Tween tween
        {
            get
            {
                if (made != null) return made;
                Transform t = transform;
                made = ShortcutExtensions.To(t, duration, () =>
                {
                    var pts = new List<Vector3> { isLocal ? t.localPosition : t.position };
                    pts.AddRange(wps);
                    float total = 0f;
                    for (int i = 1; i < pts.Count; i++) total += Vector3.Distance(pts[i - 1], pts[i]);
                    return f =>
                    {
                        float d = f * total;
                        Vector3 v = pts[pts.Count - 1];
                        for (int i = 1; i < pts.Count; i++)
                        {
                            float seg = Vector3.Distance(pts[i - 1], pts[i]);
                            if (d <= seg || i == pts.Count - 1) { v = Vector3.LerpUnclamped(pts[i - 1], pts[i], seg > 0f ? d / seg : 1f); break; }
                            d -= seg;
                        }
                        if (isLocal) t.localPosition = v; else t.position = v;
                    };
                }).SetEase(easeType).SetDelay(delay);
                made.loops = loops;
                made.loopType = loopType;
                made.autoKill = false;
                made.playing = autoPlay;
                return made;
            }
        }

        void Start() { var t = tween; }

        // fromHere is not honoured: the path runs again from the start point it first took.
        public void DORestart(bool fromHere = false) { var t = tween; t.Goto(0f); t.isBackwards = false; t.playing = true; }
        public void DOPlayBackwards() { tween.isBackwards = true; tween.playing = true; }
        public void DOPause() { tween.playing = false; }
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 1f, delay;
        public bool autoPlay = true;
        public UnityEvent onRewind = new UnityEvent();
        Tween made;

        public Tween tween
        {
            get
            {
                if (made != null) return made;
                made = ShortcutExtensions.To(this, duration, () => f => { }).SetDelay(delay);
                made.autoKill = false;
                made.onRewind = onRewind.Invoke;
                made.playing = autoPlay;
                return made;
            }
        }

        void Start() { var t = tween; }

        public void DOPlay() { tween.isBackwards = false; tween.playing = true; }
        public void DOPlayBackwards() { tween.isBackwards = true; tween.playing = true; }
        public void DORewind() { tween.Goto(0f); tween.playing = false; }
    }
}
