// Stand-in for DOTween (DG.Tweening): linear tweens run over simulated time by Host.Run.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class Tween
    {
        bool killed;
        Action onComplete;

        public void Kill() => killed = true;

        public Tween OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>
        /// Uses the straight time ratio k, unlike DOTween, whose default ease is OutQuad, so real
        /// tweens cover more ground early on.
        /// </summary>
        internal static Tween Run(float duration, Action<float> apply)
        {
            var tween = new Tween();
            float start = Time.time;
            Host.tickers.Add(() =>
            {
                if (tween.killed)
                    return false;
                float k = Math.Min((Time.time - start) / duration, 1);
                apply(k);
                if (k < 1)
                    return true;
                tween.killed = true;
                tween.onComplete?.Invoke();
                return false;
            });
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = target.localScale;
            return Tween.Run(duration, k => target.localScale = from + (Vector3.one * endValue - from) * k);
        }

        public static Tween DOFade(this Image target, float endValue, float duration)
        {
            Color from = target.color;
            return Tween.Run(duration, k => target.color = new Color(from.r, from.g, from.b, from.a + (endValue - from.a) * k));
        }
    }
}
