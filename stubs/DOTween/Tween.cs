// Stand-in for DOTween (DG.Tweening; no Unity here): real tweens and sequences ticked on EngineLoop.PreUpdate (scaled time).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Holds only part of DOTween's Ease list: the Quart, Quint, Expo and Circ eases, InOutElastic,
    /// InOutBack and the internal values are missing, so the numeric values of the later names also
    /// differ from DOTween's.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InElastic, OutElastic, InBack, OutBack, InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash,
    }

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum ScrambleMode { None, All, Uppercase, Lowercase, Numerals, Custom }

    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal float amplitude = 1.70158f, period;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool alive = true, playing = true, started, completed, autoKill = true;
        internal Sequence owner;

        internal float FullDuration => delay + duration * (loops < 0 ? 1 : Math.Max(loops, 1));

        protected virtual void OnStart() { }
        protected abstract void Apply(float p);
        internal virtual void OnKill() { }

        internal void Update(float dt)
        {
            if (!alive || !playing) return;
            elapsed += dt;
            Goto(elapsed);
        }

        // Puts the tween at `time` seconds from its creation (delay included); fires onComplete once at the end.
        internal void Goto(float time)
        {
            if (!alive) return;
            if (target is UnityEngine.Object o && o == null)
            {
                Kill(false);
                return;
            }
            float t = time - delay;
            if (t < 0f) return;
            if (!started)
            {
                started = true;
                OnStart();
            }
            bool done = true;
            float p = 1f;
            int loop = 0, count = Math.Max(loops, 1);
            if (duration > 0f)
            {
                loop = (int)Math.Min(t / duration, int.MaxValue - 1);
                p = (t - loop * duration) / duration;
                done = loops >= 0 && loop >= count;
                if (done)
                {
                    loop = count - 1;
                    p = 1f;
                }
            }
            // Only Yoyo is handled here, so LoopType.Incremental plays like Restart, whereas
            // DOTween adds the full change again on each new loop.
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) p = 1f - p;
            Apply(Easing.Evaluate(ease, p, amplitude, period));
            if (done && !completed)
            {
                completed = true;
                if (autoKill) Kill(false);
                Fire(onComplete);
            }
        }

        internal void Kill(bool complete)
        {
            if (!alive) return;
            if (complete) Finish();
            alive = false;
            OnKill();
        }

        internal void Finish()
        {
            if (!alive) return;
            if (loops < 0) loops = 1;
            elapsed = FullDuration;
            Goto(elapsed);
        }

        internal static void Fire(TweenCallback callback)
        {
            try { callback?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class Tweener : Tween
    {
        private readonly Action m_Begin;
        private readonly Action<float> m_Apply;

        internal Tweener(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            m_Begin = begin;
            m_Apply = apply;
            TweenRunner.Add(this);
        }

        protected override void OnStart() => m_Begin?.Invoke();
        protected override void Apply(float p) => m_Apply?.Invoke(p);
    }

    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> m_Items = new List<KeyValuePair<float, Tween>>();
        internal float lastStart;

        internal Sequence()
        {
            ease = Ease.Linear;
            TweenRunner.Add(this);
        }

        internal void Insert(float at, Tween t)
        {
            if (t == null || !t.alive) return;
            if (t.loops < 0) t.loops = 1;
            t.owner = this;
            m_Items.Add(new KeyValuePair<float, Tween>(at, t));
            duration = Math.Max(duration, at + t.FullDuration);
        }

        protected override void Apply(float p)
        {
            float time = p * duration;
            foreach (KeyValuePair<float, Tween> item in m_Items.ToArray())
            {
                if (time >= item.Key) item.Value.Goto(time - item.Key);
            }
        }

        internal override void OnKill()
        {
            foreach (KeyValuePair<float, Tween> item in m_Items) item.Value.Kill(false);
        }
    }

    public static class DOTween
    {
        /// <summary>
        /// Takes Func&lt;float&gt; and Action&lt;float&gt; and returns a plain Tweener, where
        /// DOTween's overload takes its DOGetter&lt;float&gt; and DOSetter&lt;float&gt; delegates
        /// and returns a TweenerCore.
        /// </summary>
        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(null, duration, () => start = getter(), p => setter(start + (endValue - start) * p));
        }
    }

    internal static class TweenRunner
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();
        private static bool s_Hooked;

        internal static void Add(Tween t)
        {
            if (!s_Hooked)
            {
                s_Hooked = true;
                EngineLoop.PreUpdate += Tick;
                EngineLoop.Resetting += Clear;
            }
            s_Tweens.Add(t);
        }

        private static void Tick(float dt)
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (t.owner == null) t.Update(dt);
            }
            s_Tweens.RemoveAll(t => !t.alive || t.owner != null);
        }

        private static void Clear()
        {
            s_Tweens.Clear();
            EngineLoop.PreUpdate -= Tick;
            EngineLoop.Resetting -= Clear;
            s_Hooked = false;
        }

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (t.alive && t.owner == null && ReferenceEquals(t.target, target))
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }
    }

    internal static class Easing
    {
        private const float PI = (float)Math.PI;

        internal static float Evaluate(Ease e, float t, float amplitude, float period)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * PI / 2f);
                case Ease.OutSine: return (float)Math.Sin(t * PI / 2f);
                case Ease.InOutSine: return (1f - (float)Math.Cos(PI * t)) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
                case Ease.InElastic: return 1f - Evaluate(Ease.OutElastic, 1f - t, amplitude, period);
                // Uses a fixed curve and ignores amplitude and period, while DOTween's elastic
                // eases shape their overshoot and oscillation from those two values.
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3))) + 1f;
                case Ease.InBack: return t * t * ((amplitude + 1f) * t - amplitude);
                case Ease.OutBack:
                    float u = t - 1f;
                    return 1f + u * u * ((amplitude + 1f) * u + amplitude);
                case Ease.InBounce: return 1f - Bounce(1f - t);
                case Ease.OutBounce: return Bounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) / 2f : (1f + Bounce(2f * t - 1f)) / 2f;
                case Ease.Flash: return Flash(t, amplitude, period);
                case Ease.InFlash: return Flash(t * t, amplitude, period);
                case Ease.OutFlash: return Flash(1f - (1f - t) * (1f - t), amplitude, period);
                case Ease.InOutFlash: return Flash(Evaluate(Ease.InOutQuad, t, 0f, 0f), amplitude, period);
                default: return 1f - (1f - t) * (1f - t);
            }
        }

        private static float Bounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }

        // A triangle wave going start->end->start... `flashes` times; an odd count ends on the end value, an even one on
        // the start. A period other than 0 (in [-1,1]) damps the flashing towards that last value as time goes on.
        private static float Flash(float t, float flashes, float period)
        {
            int count = Math.Max(1, (int)Math.Round(flashes));
            float s = Math.Clamp(t, 0f, 1f) * count;
            int n = (int)Math.Floor(s);
            float f = s - n;
            float wave = (n & 1) == 0 ? f : 1f - f;
            if (period == 0f) return wave;
            float w = Math.Clamp(t * Math.Abs(period), 0f, 1f);
            return wave * (1f - w) + ((count & 1) == 1 ? w : 0f);
        }
    }
}
