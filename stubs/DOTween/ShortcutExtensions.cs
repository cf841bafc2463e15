// Stand-in for DOTween's shortcut methods (DG.Tweening ShortcutExtensions and the UI module DOTweenModuleUI):
// real; each returns a Tweener that moves the property from its value when the tween starts to the end value.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only these few shortcuts exist here, while DOTween's ShortcutExtensions also has many
    /// others, such as DOScale, DORotate and DOMoveY.
    /// </summary>
    public static class ShortcutExtensions
    {
        internal static Tweener To(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            return DOTween.Add(new Tweener(target, duration, startup));
        }

        static Tweener Move(Transform t, Vector3 end, float duration, bool local, bool snapping)
        {
            return To(t, duration, () =>
            {
                Vector3 from = local ? t.localPosition : t.position;
                return f =>
                {
                    Vector3 v = Vector3.LerpUnclamped(from, end, f);
                    if (snapping) v = new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
                    if (local) t.localPosition = v; else t.position = v;
                };
            });
        }

        static Tweener MoveX(Transform t, float end, float duration, bool local, bool snapping)
        {
            return To(t, duration, () =>
            {
                float from = local ? t.localPosition.x : t.position.x;
                return f =>
                {
                    float x = from + (end - from) * f;
                    if (snapping) x = Mathf.Round(x);
                    Vector3 v = local ? t.localPosition : t.position;
                    v.x = x;
                    if (local) t.localPosition = v; else t.position = v;
                };
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) => Move(target, endValue, duration, false, snapping);
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) => Move(target, endValue, duration, true, snapping);
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) => MoveX(target, endValue, duration, false, snapping);
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) => MoveX(target, endValue, duration, true, snapping);

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return To(target, duration, () =>
            {
                Color a = target.color;
                return f => target.color = new Color(a.r + (endValue.r - a.r) * f, a.g + (endValue.g - a.g) * f,
                    a.b + (endValue.b - a.b) * f, a.a + (endValue.a - a.a) * f);
            });
        }
    }

    /// <summary>
    /// DOTween's UI module also has DOAnchorPos for a RectTransform and DOColor for an Image, and
    /// neither is present here.
    /// </summary>
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.To(target, duration, () =>
            {
                float a = target.alpha;
                return f => target.alpha = a + (endValue - a) * f;
            });
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.To(target, duration, () =>
            {
                float a = target.verticalNormalizedPosition;
                return f => target.verticalNormalizedPosition = snapping ? Mathf.Round(a + (endValue - a) * f) : a + (endValue - a) * f;
            });
        }
    }
}
