// Stand-in for the tween plug-in (DG.Tweening): tweens and sequences that run on the engine stand-in's frame clock.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public enum Ease { OutQuad, InExpo, InBack, InFlash }

    public abstract class Tween
    {
        static readonly List<Tween> running = new List<Tween>();
        static Tween() { Engine.Stepped += Tick; Engine.Resetting += running.Clear; }

        internal object target;
        internal Ease ease = Ease.OutQuad;
        internal float duration, elapsed;
        internal bool started, done;
        internal TweenCallback onComplete;

        protected Tween() { running.Add(this); }

        static void Tick(float dt)
        {
            foreach (Tween t in running.ToArray())
            {
                if (t.done) continue;
                var o = t.target as UnityEngine.Object;
                if (t.target is UnityEngine.Object && o == null) { t.done = true; continue; }
                try { t.Advance(dt); } catch (Exception e) { t.done = true; Engine.Report(e); }
            }
            running.RemoveAll(t => t.done);
        }

        void Advance(float dt)
        {
            if (!started) { started = true; Begin(); }
            elapsed += dt;
            if (elapsed < duration - 1e-5f) { Goto(elapsed); return; }
            Finish();
        }

        void Finish()
        {
            Goto(duration);
            if (done) return;
            done = true;
            onComplete?.Invoke();
        }

        internal static void KillTarget(object target)
        {
            foreach (Tween t in running) if (t.target == target) t.done = true;
        }

        public void Kill(bool complete = false)
        {
            if (done) return;
            if (!complete) { done = true; return; }
            if (!started) { started = true; Begin(); }
            Finish();
        }

        internal virtual void Begin() { }
        internal abstract void Goto(float time);

        internal float Eased(float time)
        {
            float x = duration <= 0 ? 1 : Mathf.Clamp01(time / duration);
            switch (ease)
            {
                case Ease.OutQuad: return x * (2 - x);
                case Ease.InExpo: return x <= 0 ? 0 : (float)Math.Pow(2, 10 * (x - 1));
                case Ease.InBack: return x * x * (2.70158f * x - 1.70158f);
                // In this stub InFlash is a plain x squared, a smooth curve with no flashes,
                // unlike the plug-in, whose Flash eases flash between start and end values a
                // number of times set by the overshoot.
                case Ease.InFlash: return x * x;
                default: return x;
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Action begin;
        readonly Action<float> apply;

        internal Tweener(float duration, Action begin, Action<float> apply)
        {
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
        }

        internal override void Begin() { begin(); }
        internal override void Goto(float time) { apply(time >= duration ? 1 : Eased(time)); }
    }

    // Runs its callbacks on its own timeline: each Append starts where the previous part ends.
    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, TweenCallback>> calls = new List<KeyValuePair<float, TweenCallback>>();
        int next;

        internal Sequence() { }

        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) { calls.Add(new KeyValuePair<float, TweenCallback>(duration, callback)); return this; }

        internal override void Goto(float time)
        {
            while (next < calls.Count && calls[next].Key <= time + 1e-5f && !done) calls[next++].Value?.Invoke();
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(duration, () => from = getter(), e => setter(from + (endValue - from) * e));
        }

        public static Sequence Sequence() { return new Sequence(); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
