// Stands in for DOTween (DG.Tweening): tweens, sequences, eases, loops and the Transform shortcuts the game uses.
// Tweens advance in the engine's frame loop: a hidden runner on a DontDestroyOnLoad object updates them each frame
// with Time.deltaTime; a tween whose target is destroyed is dropped. Start values are taken when a tween starts.
// A shake goes back and forth along its strength (alternating, not random), fading out, and ends at its start value.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo }

    public enum Ease { Linear, OutQuad, OutBack }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            DOTweenRunner.Add(s);
            return s;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            if (ease == Ease.Linear) return t;
            // OutQuad and OutBack: one minus the "in" curve at 1 - t.
            float u = 1 - t;
            return 1 - (ease == Ease.OutBack ? u * u * (2.70158f * u - 1.70158f) : u * u);
        }
    }

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, playing = true, backwards, started, complete, killed, nested;
        internal TweenCallback onComplete, onStepComplete;

        internal float Full { get { return duration * loops; } }

        internal abstract void Startup();
        internal abstract void Apply(int loop, float pos);
        internal abstract bool TargetGone();
        internal virtual void Restarted() { }

        internal void Update(float dt)
        {
            if (TargetGone()) { Kill(); return; }
            if (!playing) return;
            if (backwards)
            {
                Goto(elapsed - dt);
                if (elapsed <= 0) playing = false;
                return;
            }
            Goto(elapsed + dt);
        }

        // Puts the tween at time e (loops included) and fires the step/complete callbacks passed on the way forward.
        internal void Goto(float e)
        {
            float full = Full;
            e = Math.Max(0, Math.Min(e, full));
            if (!started) { started = true; Startup(); }
            bool forward = e >= elapsed, done = e >= full;
            elapsed = e;
            int steps = done ? loops : duration > 0 ? (int)(e / duration) : 0;
            int newSteps = forward ? steps - completedLoops : 0;
            completedLoops = steps;
            int loop = duration > 0 ? Math.Max(0, (int)Math.Ceiling(e / duration) - 1) : 0;
            loop = Math.Min(loop, loops - 1);
            float pos = Math.Max(0, Math.Min(duration, e - loop * duration));
            if (loopType == LoopType.Yoyo && loop % 2 == 1) pos = duration - pos;
            Apply(loop, pos);
            bool justCompleted = done && !complete && forward;
            complete = done;
            if (justCompleted && !nested) playing = false;
            for (int i = 0; i < newSteps; i++)
                if (onStepComplete != null) onStepComplete();
            if (justCompleted && onComplete != null) onComplete();
            if (complete && autoKill && !nested) Kill();
        }

        public void Play()
        {
            if (!killed && (backwards ? elapsed > 0 : !complete)) playing = true;
        }

        public void Pause() { playing = false; }

        public void PlayBackwards() { backwards = true; Play(); }

        public void Restart()
        {
            if (killed) return;
            backwards = false;
            if (started) Goto(0);
            elapsed = 0;
            completedLoops = 0;
            complete = false;
            playing = true;
            Restarted();
        }

        /// <summary>
        /// Kill takes no complete flag here: the target is left where it stands, as with DOTween's
        /// Kill(false), and there is no Kill(true) that first jumps the tween to its end and fires
        /// its callbacks.
        /// </summary>
        public void Kill()
        {
            if (killed) return;
            killed = true;
            playing = false;
        }
    }

    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Vector3 endValue;
        internal Vector3[] shake;
        internal bool shortRotation;
        Vector3 from, to;

        internal Tweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            DOTweenRunner.Add(this);
        }

        internal override bool TargetGone() { return target == null; }

        internal override void Startup()
        {
            from = getter();
            to = endValue;
            if (!shortRotation) return;
            Vector3 d = to - from;
            to = from + new Vector3(Shortest(d.x), Shortest(d.y), Shortest(d.z));
        }

        static float Shortest(float angle)
        {
            angle %= 360;
            return angle > 180 ? angle - 360 : angle < -180 ? angle + 360 : angle;
        }

        internal override void Apply(int loop, float pos)
        {
            if (TargetGone()) return;
            float t = DOTween.Evaluate(ease, duration > 0 ? pos / duration : 1);
            if (shake != null)
            {
                float p = Math.Max(0, Math.Min(1, t)) * (shake.Length - 1);
                int i = Math.Min((int)p, shake.Length - 2);
                setter(from + shake[i] * (1 - (p - i)) + shake[i + 1] * (p - i));
                return;
            }
            setter(from * (1 - t) + to * t);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> tweens = new List<Tween>();
        readonly List<TweenCallback> callbacks = new List<TweenCallback>();
        readonly List<float> times = new List<float>();
        float lastInsert, lastPos = -1;
        int lastLoop = -1;

        internal Sequence() { }

        public Sequence Append(Tween t) { return Insert(duration, t); }

        public Sequence Join(Tween t) { return Insert(lastInsert, t); }

        public Sequence Insert(float atPosition, Tween t)
        {
            t.nested = true;
            Add(atPosition, t, null);
            duration = Math.Max(duration, atPosition + t.Full);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback) { Add(duration, null, callback); return this; }

        void Add(float at, Tween t, TweenCallback callback)
        {
            times.Add(at);
            tweens.Add(t);
            callbacks.Add(callback);
            lastInsert = at;
        }

        internal override void Startup() { }

        internal override bool TargetGone()
        {
            foreach (Tween t in tweens)
                if (t != null && t.TargetGone()) return true;
            return false;
        }

        internal override void Restarted() { lastLoop = -1; }

        internal override void Apply(int loop, float pos)
        {
            if (loop != lastLoop) { lastLoop = loop; lastPos = -1; }
            bool forward = pos >= lastPos;
            for (int i = 0; i < times.Count; i++)
            {
                Tween t = tweens[i];
                if (t != null)
                {
                    if (pos >= times[i] || t.started) t.Goto(pos - times[i]);
                }
                else if (forward && lastPos < times[i] && times[i] <= pos)
                    callbacks[i]();
            }
            lastPos = pos;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            // A loops value of -1, which DOTween reads as infinite loops, gives a negative Full in
            // this stub, so Goto clamps every time to 0 and the tween counts as complete at once
            // instead of repeating.
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            Tweener t = new Tweener(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);
            t.shortRotation = true;
            return t;
        }

        /// <summary>
        /// randomness is accepted but never read, so every shake runs straight along strength; in
        /// DOTween it sets how far each shake's direction is randomized. This overload and the one
        /// below also take no fadeOut argument: the shake here always fades, where DOTween's
        /// fadeOut set to false keeps full strength.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90)
        {
            return DOShakeScale(target, duration, new Vector3(strength, strength, strength), vibrato);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10)
        {
            Tweener t = new Tweener(target, () => target.localScale, v => target.localScale = v, Vector3.zero, duration);
            t.shake = Shake(duration, strength, vibrato);
            return t.SetEase(Ease.Linear);
        }

        // Offsets from the start value: 0, then vibrato shakes per second of alternating sign, then 0 again.
        static Vector3[] Shake(float duration, Vector3 strength, int vibrato)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            Vector3[] points = new Vector3[n + 1];
            for (int i = 1; i < n; i++)
                points[i] = strength * ((i % 2 == 1 ? 1 : -1) * (1 - (float)i / n));
            return points;
        }
    }

    internal class DOTweenRunner : MonoBehaviour
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenRunner instance;

        internal static void Add(Tween t)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenRunner>();
            }
            tweens.Add(t);
        }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
                if (!t.killed && !t.nested) t.Update(dt);
            tweens.RemoveAll(t => t.killed || t.nested);
        }
    }
}
