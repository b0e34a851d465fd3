// Replacement for the DOTween library (DG.Tweening): tweens that advance every frame by the scaled
// frame time, sequences, eases, loops, callbacks and the shortcuts the game calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { OutQuad, OutCubic, InOutSine }

    public abstract class Tween
    {
        internal float duration, at;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal TweenCallback onStart, onComplete, onKill;
        internal bool started, done, killed;
        internal UnityEngine.Object target;

        internal Tween() => DOTween.live.Add(this);

        public void Kill()
        {
            if (killed) return;
            killed = true;
            DOTween.live.Remove(this);
            onKill?.Invoke();
        }

        internal virtual bool TargetGone => !(target is null) && target == null;
        internal abstract void Render(float t);
        internal virtual void Rewind() => started = done = false;

        /// <summary>Moves to time t after the start; takes the start values when first reached.</summary>
        internal void Goto(float t)
        {
            if (done) return;
            if (!started)
            {
                started = true;
                onStart?.Invoke();
            }
            if (loops < 0 && duration > 0)
                for (; t >= duration; t -= duration)
                {
                    Render(duration);
                    Rewind();
                    started = true;
                }
            at = t;
            Render(t);
            if (t < duration || loops < 0) return;
            done = true;
            onComplete?.Invoke();
        }
    }

    public sealed class Tweener : Tween
    {
        internal Func<Action<float>> begin;
        Action<float> set;

        internal override void Rewind()
        {
            base.Rewind();
            set = null;
        }

        internal override void Render(float t)
        {
            set ??= begin();
            var p = duration <= 0 ? 1 : Math.Min(1, t / duration);
            set(ease switch
            {
                Ease.OutCubic => 1 - (1 - p) * (1 - p) * (1 - p),
                Ease.InOutSine => -(MathF.Cos(MathF.PI * p) - 1) / 2,
                _ => 1 - (1 - p) * (1 - p)
            });
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float start, Tween tween)> items = new List<(float, Tween)>();
        float last;

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(last, t);

        Sequence Insert(float start, Tween t)
        {
            DOTween.live.Remove(t);
            items.Add((start, t));
            last = start;
            duration = Math.Max(duration, start + t.duration);
            return this;
        }

        internal override bool TargetGone => items.Any(i => i.tween.TargetGone);

        internal override void Render(float t)
        {
            foreach (var (start, tween) in items)
                if (t >= start) tween.Goto(t - start);
        }

        internal override void Rewind() => items.ForEach(i => i.tween.Rewind());
    }

    public static class DOTween
    {
        internal static readonly List<Tween> live = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        public static void KillAll() => live.ToList().ForEach(t => t.Kill());

        /// <summary>Advances the tweens that were running before this frame; a finished or orphaned one is killed.</summary>
        internal static void Update(float deltaTime)
        {
            foreach (var t in live.ToList())
            {
                if (t.killed) continue;
                if (t.TargetGone)
                {
                    t.Kill();
                    continue;
                }
                Host.Guard(() => t.Goto(t.at + deltaTime));
                if (t.done) t.Kill();
            }
        }

        internal static Tweener To(UnityEngine.Object target, float duration, Func<Action<float>> begin) =>
            new Tweener { target = target, duration = duration, begin = begin };
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>
        /// Any count that is not negative plays once and only a negative count repeats without end,
        /// unlike DOTween, where a count above one repeats that many times; there is no loop type
        /// either.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float p) => a + (b - a) * p;

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            DOTween.To(t, duration, () => { var from = t.localScale; return p => t.localScale = Lerp(from, endValue, p); });

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) =>
            DOTween.To(t, duration, () => { var from = t.localPosition.x; return p => t.localPosition.x = from + (endValue - from) * p; });

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            DOTween.To(t, duration, () => { var from = t.localPosition.y; return p => t.localPosition.y = from + (endValue - from) * p; });

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration) =>
            DOTween.To(t, duration, () => { var from = t.localEulerAngles; return p => t.localEulerAngles = Lerp(from, endValue, p); });

        /// <summary>Shakes the scale around its start value, fading out, and ends on it.</summary>
        public static Tweener DOShakeScale(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90) =>
            DOTween.To(t, duration, () =>
            {
                var from = t.localScale;
                // The randomness argument is ignored and every axis moves in step along one damped
                // sine, whereas DOTween shakes in randomized directions.
                return p => t.localScale = from + strength * ((1 - p) * MathF.Sin(p * vibrato * MathF.PI));
            });

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            DOTween.To(g, duration, () =>
            {
                var from = g.color;
                return p => g.color = new Color(from.r + (endValue.r - from.r) * p, from.g + (endValue.g - from.g) * p,
                    from.b + (endValue.b - from.b) * p, from.a + (endValue.a - from.a) * p);
            });
    }
}
