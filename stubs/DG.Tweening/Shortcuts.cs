// Stand-in for the tween plug-in's shortcuts (DG.Tweening): DO... extension methods on engine and UI objects.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(duration, () => from = target.localScale, e => target.localScale = from + (endValue - from) * e).SetTarget(target);
        }

        // Shakes out and back about the scale at start: one swing per tenth of a second, dying away to the start value.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration)
        {
            Vector3 from = Vector3.zero;
            int swings = Math.Max(1, (int)Math.Round(duration * 10));
            return new Tweener(duration, () => from = target.localScale,
                e => target.localScale = from + punch * ((1 - e) * (float)Math.Sin(Math.PI * swings * e))).SetTarget(target);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 from = Vector2.zero;
            return new Tweener(duration, () => from = target.anchoredPosition, e => target.anchoredPosition = from + (endValue - from) * e).SetTarget(target);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(duration, () => from = target.anchoredPosition.y, e =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = from + (endValue - from) * e;
                target.anchoredPosition = p;
            }).SetTarget(target);
        }

        // Stops the target's running tweens where they are.
        public static void DOKill(this Component target)
        {
            Tween.KillTarget(target);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Color from = default(Color);
            return new Tweener(duration, () => from = target.color, e => target.color = new Color(
                from.r + (endValue.r - from.r) * e, from.g + (endValue.g - from.g) * e,
                from.b + (endValue.b - from.b) * e, from.a + (endValue.a - from.a) * e)).SetTarget(target);
        }
    }
}
