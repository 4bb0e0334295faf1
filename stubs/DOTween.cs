// Stand-in for DOTween (DG.Tweening): the tweens the scripts start, advanced once a frame by the
// engine stand-in, each changing only the axes it names. Eases out (quadratic), as DOTween's default.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public class Tween
    {
        internal Object target;
        internal float delay, duration, elapsed;
        internal Action begin;
        internal Action<float> apply;
        TweenCallback complete;
        bool begun;

        public Tween SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tween OnComplete(TweenCallback action)
        {
            complete = action;
            return this;
        }

        /// <summary>False once finished.</summary>
        internal bool Step(float dt)
        {
            if ((object)target != null && !target) return false;
            elapsed += dt;
            if (elapsed < delay) return true;
            if (!begun)
            {
                begun = true;
                begin?.Invoke();
            }
            float t = duration <= 0 ? 1 : Math.Min(1, (elapsed - delay) / duration);
            apply(t);
            if (t < 1) return true;
            complete?.Invoke();
            return false;
        }
    }

    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();

        internal static Tween Start(Object target, float duration, Action begin, Action<float> apply)
        {
            Tween tw = new Tween { target = target, duration = duration, begin = begin, apply = apply };
            tweens.Add(tw);
            return tw;
        }

        internal static void Step(float dt)
        {
            foreach (Tween tw in tweens.ToArray())
                if (!tw.Step(dt)) tweens.Remove(tw);
        }

        internal static float Ease(float t) => t * (2 - t);

        public static Tween To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0;
            return Start(null, duration, () => from = getter(), t => setter(from + (endValue - from) * Ease(t)));
        }

        internal static Tween Axis(Transform tr, float duration, float end, Func<Vector3> get, Action<Vector3> set, int axis)
        {
            Vector3 from = default;
            return Start(tr, duration, () => from = get(), t =>
            {
                Vector3 v = get();
                float e = Ease(t);
                if (axis == 0) v.x = from.x + (end - from.x) * e; else v.y = from.y + (end - from.y) * e;
                set(v);
            });
        }

        internal static Tween Vector(Transform tr, float duration, Vector3 end, Func<Vector3> get, Action<Vector3> set)
        {
            Vector3 from = default;
            return Start(tr, duration, () => from = get(), t => set(from + (end - from) * Ease(t)));
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform tr, Vector3 endValue, float duration)
            => DOTween.Vector(tr, duration, endValue, () => tr.position, v => tr.position = v);

        public static Tween DOMoveX(this Transform tr, float endValue, float duration)
            => DOTween.Axis(tr, duration, endValue, () => tr.position, v => tr.position = v, 0);

        public static Tween DOMoveY(this Transform tr, float endValue, float duration)
            => DOTween.Axis(tr, duration, endValue, () => tr.position, v => tr.position = v, 1);

        public static Tween DOLocalMoveX(this Transform tr, float endValue, float duration)
            => DOTween.Axis(tr, duration, endValue, () => tr.localPosition, v => tr.localPosition = v, 0);

        public static Tween DOScale(this Transform tr, Vector3 endValue, float duration)
            => DOTween.Vector(tr, duration, endValue, () => tr.localScale, v => tr.localScale = v);

        /// <summary>Turns each axis the short way round.</summary>
        public static Tween DORotate(this Transform tr, Vector3 endValue, float duration)
        {
            Vector3 from = default, delta = default;
            return DOTween.Start(tr, duration, () =>
            {
                from = tr.eulerAngles;
                delta = new Vector3(Short(endValue.x - from.x), Short(endValue.y - from.y), Short(endValue.z - from.z));
            }, t => tr.eulerAngles = from + delta * DOTween.Ease(t));
        }

        static float Short(float d) => ((d % 360) + 540) % 360 - 180;

        /// <summary>Shakes the scale and settles back where it started.</summary>
        public static Tween DOPunchScale(this Transform tr, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 from = default;
            return DOTween.Start(tr, duration, () => from = tr.localScale,
                t => tr.localScale = from + punch * ((float)Math.Sin(t * Math.PI * vibrato) * (1 - t)));
        }
    }
}
