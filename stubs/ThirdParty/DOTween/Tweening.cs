// Stand-in for DOTween: moves a transform's x to a value over a time, eased, driven by a hidden
// runner object's Update.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }

    public class Tweener
    {
        internal Transform target;
        internal float from, to, duration, elapsed;
        internal Ease ease = Ease.OutQuad;

        internal bool Step(float deltaTime)
        {
            if (target == null) return false;
            elapsed += deltaTime;
            float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
            float e = ease == Ease.Linear ? t : ease == Ease.InQuad ? t * t : ease == Ease.InOutQuad ? (t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t)) : 1 - (1 - t) * (1 - t);
            var p = target.position;
            target.position = new Vector3(from + (to - from) * e, p.y, p.z);
            return t < 1;
        }
    }

    class TweenRunner : MonoBehaviour
    {
        internal static TweenRunner instance;
        internal readonly List<Tweener> tweens = new List<Tweener>();

        void Update()
        {
            tweens.RemoveAll(t => !t.Step(Time.deltaTime));
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping flag is ignored here; in DOTween, true rounds the moved value to whole
        /// numbers.
        /// </summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float time, bool snapping = false)
        {
            if (TweenRunner.instance == null)
            {
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                TweenRunner.instance = go.AddComponent<TweenRunner>();
            }
            // Drops earlier tweens on this transform, whereas DOTween keeps both running unless
            // one is killed.
            TweenRunner.instance.tweens.RemoveAll(t => t.target == target);
            var tween = new Tweener { target = target, from = target.position.x, to = endValue, duration = time };
            TweenRunner.instance.tweens.Add(tween);
            return tween;
        }

        public static Tweener SetEase(this Tweener tween, Ease ease)
        {
            tween.ease = ease;
            return tween;
        }
    }
}
