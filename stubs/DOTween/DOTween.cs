// Stand-in for DOTween: real tweens (value over duration with ease, delay, loops, sequences, start/complete callbacks, kill by target) ticked once per engine frame in scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // OutQuad is DOTween's default ease (tweens without SetEase use it).
    public enum Ease { Linear, InCubic, OutCubic, InExpo, OutExpo, OutCirc, InBack, OutBack, OutQuad }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, delayElapsed, elapsed;
        internal int loops = 1;                 // -1: forever
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, started, completed, killed;
        internal TweenCallback onStart, onComplete;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        // Reads the start values (first time the tween runs, after its delay).
        internal abstract void Startup();
        // Puts the tween at time t (0..FullDuration) of its own timeline.
        internal abstract void Goto(float t);

        // Advances by dt; returns true once the tween is finished (completed or killed).
        internal bool Advance(float dt)
        {
            if (killed) return true;
            if (completed) return false;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return false;
                dt = delayElapsed - delay;
            }
            if (target is UnityEngine.Object o && o == null) { killed = true; return true; }
            if (!started) { started = true; Startup(); onStart?.Invoke(); }
            elapsed = Math.Min(elapsed + dt, FullDuration);
            Goto(elapsed);
            if (elapsed >= FullDuration)
            {
                completed = true;
                onComplete?.Invoke();
                if (autoKill) killed = true;
            }
            return killed;
        }

        internal void Complete()
        {
            if (killed || completed || loops < 0) return;
            if (!started) { started = true; Startup(); onStart?.Invoke(); }
            elapsed = FullDuration;
            Goto(elapsed);
            completed = true;
            onComplete?.Invoke();
        }

        internal virtual void Rewind()
        {
            elapsed = 0f; delayElapsed = 0f; completed = false;
            if (started) Goto(0f);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
                case Ease.InExpo: return t == 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
                case Ease.OutExpo: return t == 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.OutCirc: t -= 1f; return (float)Math.Sqrt(1f - t * t);
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                default: return -t * (t - 2f);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;   // eased position 0..1 (may overshoot) -> value

        internal override void Startup() => startup?.Invoke();

        internal override void Goto(float t)
        {
            float local;
            if (duration <= 0f) local = 1f;
            else
            {
                // Restart loops: each loop runs 0..1 again; the very end stays at 1.
                float inLoop = t % duration;
                local = inLoop == 0f && t > 0f ? 1f : inLoop / duration;
            }
            apply(Evaluate(ease, local));
        }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        internal float lastStart;

        internal void Add(float at, Tween t)
        {
            if (t == null) return;
            DOTween.Detach(t);
            items.Add((at, t));
            duration = Math.Max(duration, at + t.FullDuration);
        }

        internal override void Startup() { }

        /// <summary>
        /// The sequence's own ease is never read: in this stub its timeline always runs linearly.
        /// In DOTween, an ease set on a Sequence with SetEase eases the whole timeline of its
        /// nested tweens.
        /// </summary>
        internal override void Goto(float t)
        {
            float inLoop = duration <= 0f ? 0f : t % duration;
            if (inLoop == 0f && t > 0f) inLoop = duration;
            foreach (var (at, tw) in items.ToArray())
            {
                if (tw.killed || inLoop < at) continue;
                if (!tw.started) { tw.started = true; tw.Startup(); tw.onStart?.Invoke(); }
                float local = Math.Min(inLoop - at, tw.FullDuration);
                tw.elapsed = local;
                tw.Goto(local);
                if (!tw.completed && local >= tw.FullDuration) { tw.completed = true; tw.onComplete?.Invoke(); }
            }
        }

        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--) items[i].tween.Rewind();
            foreach (var (_, tw) in items) tw.completed = false;
            base.Rewind();
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> _Active = new List<Tween>();

        internal static T Register<T>(T t) where T : Tween
        {
            // Subscribed once (again after an engine reset cleared the frame event).
            Engine.OnFrame -= Tick;
            Engine.OnFrame += Tick;
            _Active.Add(t);
            return t;
        }

        internal static void Detach(Tween t) => _Active.Remove(t);

        static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in _Active.ToArray())
            {
                bool done;
                try { done = t.Advance(dt); }
                catch (Exception e)
                {
                    // As DOTween's safe mode: a failing tween is logged and killed, the others go on.
                    Debug.Log("DOTween: tween killed after an error: " + e);
                    t.killed = done = true;
                }
                if (done) _Active.Remove(t);
            }
        }

        internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            var tw = new Tweener { target = target, duration = duration };
            T from = default(T);
            tw.startup = () => from = getter();
            tw.apply = k => setter(lerp(from, endValue, k));
            return Register(tw);
        }

        static float LerpF(float a, float b, float k) => a + (b - a) * k;
        static Vector2 LerpV2(Vector2 a, Vector2 b, float k) => new Vector2(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k);

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) => Make(null, getter, setter, endValue, duration, LerpF);
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) => Make(null, getter, setter, endValue, duration, Color.LerpUnclamped);
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) => Make(null, getter, setter, endValue, duration, LerpV2);
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) => Make(null, getter, setter, endValue, duration, Vector3.LerpUnclamped);

        public static Sequence Sequence() => Register(new Sequence());

        static bool Matches(Tween t, object targetOrId) => !t.killed && t.target != null && t.target.Equals(targetOrId);

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            foreach (Tween t in _Active)
                if (Matches(t, targetOrId) && (!alsoCheckIfIsPlaying || !t.completed)) return true;
            return false;
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in _Active.ToArray())
            {
                if (!Matches(t, targetOrId)) continue;
                if (complete) t.Complete();
                t.killed = true;
                _Active.Remove(t);
                n++;
            }
            return n;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t) where T : Tween { t.autoKill = true; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) { s.lastStart = s.duration; s.Add(s.duration, t); return s; }
        public static Sequence Join(this Sequence s, Tween t) { s.Add(s.lastStart, t); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.lastStart = atPosition; s.Add(atPosition, t); return s; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete) t.Complete();
            t.killed = true;
            DOTween.Detach(t);
        }

        // Tweens play as soon as they are made (DOTween's default auto-play).
        public static T Play<T>(this T t) where T : Tween => t;

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1)
        {
            if (t == null || t.killed) return;
            if (changeDelayTo >= 0f) t.delay = changeDelayTo;
            t.Rewind();
            if (!includeDelay) t.delayElapsed = t.delay;
        }
    }

    public static class ShortcutExtensions
    {
        static float Snap(float v, bool snapping) => snapping ? Mathf.Round(v) : v;
        static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.Make(target, () => target.position, v => target.position = Snap(v, snapping), endValue, duration, Vector3.LerpUnclamped);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.Make(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration, Vector3.LerpUnclamped);

        // The axis shortcuts change one component and leave the others as they are at each step.
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.Make<float>(target, () => target.localPosition.x, v => { Vector3 p = target.localPosition; p.x = Snap(v, snapping); target.localPosition = p; }, endValue, duration, (a, b, k) => a + (b - a) * k);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.Make<float>(target, () => target.localPosition.y, v => { Vector3 p = target.localPosition; p.y = Snap(v, snapping); target.localPosition = p; }, endValue, duration, (a, b, k) => a + (b - a) * k);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Vector3.LerpUnclamped);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration) =>
            DOTween.Make<float>(target, () => target.localScale.x, v => { Vector3 s = target.localScale; s.x = v; target.localScale = s; }, endValue, duration, (a, b, k) => a + (b - a) * k);

        public static Tweener DOFade(this Material target, float endValue, float duration) =>
            DOTween.Make<float>(target, () => target.color.a, v => { Color c = target.color; c.a = v; target.color = c; }, endValue, duration, (a, b, k) => a + (b - a) * k);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
