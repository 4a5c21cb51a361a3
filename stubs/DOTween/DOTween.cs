// Stands in for DOTween (DG.Tweening): tweens, sequences, eases, loops and the Transform/Graphic shortcuts the game uses.
// Tweens advance in the engine's frame loop: a hidden runner on a DontDestroyOnLoad object updates them each frame
// with Time.deltaTime; a tween whose target is destroyed is dropped. Start values are taken when a tween starts.
// A shake goes back and forth along its strength (alternating, not random), fading out, and ends at its start value.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        public static bool defaultAutoKill = true;

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            DOTweenRunner.Add(s);
            return s;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            if (ease == Ease.Unset) ease = defaultEaseType;
            if (ease == Ease.Linear) return t;
            int family = ((int)ease - 2) / 3, kind = ((int)ease - 2) % 3;
            if (kind == 0) return In(family, t);
            if (kind == 1) return 1 - In(family, 1 - t);
            return t < 0.5f ? In(family, 2 * t) / 2 : 1 - In(family, 2 - 2 * t) / 2;
        }

        // The "in" curve of each ease family, in the order of the Ease enum.
        static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case 1: return t * t;
                case 2: return t * t * t;
                case 3: return t * t * t * t;
                case 4: return t * t * t * t * t;
                case 5: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                case 6: return 1 - (float)Math.Sqrt(1 - t * t);
                case 7: return t <= 0 || t >= 1 ? t : -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075) * 2 * Math.PI / 0.3));
                case 8: return t * t * (2.70158f * t - 1.70158f);
                default: return 1 - OutBounce(1 - t);
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }

    public abstract class Tween
    {
        internal float duration, delay, delayLeft, elapsed;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = DOTween.defaultEaseType;
        internal bool autoKill = DOTween.defaultAutoKill, playing = true, backwards, started, complete, killed, relative, nested;
        internal TweenCallback onComplete, onStepComplete;

        internal float Full { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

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
            if (delayLeft > 0)
            {
                delayLeft -= dt;
                if (delayLeft > 0) return;
                dt = -delayLeft;
                delayLeft = 0;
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
            if (loops > 0) loop = Math.Min(loop, loops - 1);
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

        public void PlayForward() { backwards = false; Play(); }

        public void PlayBackwards() { backwards = true; Play(); }

        public void Restart(bool includeDelay = true)
        {
            if (killed) return;
            backwards = false;
            if (started) Goto(0);
            elapsed = 0;
            completedLoops = 0;
            complete = false;
            delayLeft = includeDelay ? delay : 0;
            playing = true;
            Restarted();
        }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete && !float.IsInfinity(Full)) Goto(Full);
            killed = true;
            playing = false;
        }

        public bool IsActive() { return !killed; }

        public bool IsPlaying() { return playing && !killed; }

        public bool IsComplete() { return complete; }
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
            to = relative ? from + endValue : endValue;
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
            setter(from * (1 - t) + to * t + (loopType == LoopType.Incremental ? (to - from) * loop : Vector3.zero));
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
            if (t.loops < 0) t.loops = 1;
            Add(atPosition, t, null);
            duration = Math.Max(duration, atPosition + t.Full);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback) { Add(duration, null, callback); return this; }

        public Sequence AppendInterval(float interval) { duration += interval; return this; }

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
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = t.delayLeft = delay; return t; }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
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

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Tweener t = new Tweener(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);
            t.shortRotation = mode == RotateMode.Fast;
            return t;
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Tweener t = new Tweener(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);
            t.shortRotation = mode == RotateMode.Fast;
            return t;
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return DOShakeScale(target, duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            Tweener t = new Tweener(target, () => target.localScale, v => target.localScale = v, Vector3.zero, duration);
            t.shake = Shake(duration, strength, vibrato, fadeOut);
            return t.SetEase(Ease.Linear);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            Tweener t = new Tweener(target, () => target.position, v => target.position = v, Vector3.zero, duration);
            t.shake = Shake(duration, new Vector3(strength, strength, 0), vibrato, fadeOut);
            return t.SetEase(Ease.Linear);
        }

        // Offsets from the start value: 0, then vibrato shakes per second of alternating sign, then 0 again.
        static Vector3[] Shake(float duration, Vector3 strength, int vibrato, bool fadeOut)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            Vector3[] points = new Vector3[n + 1];
            for (int i = 1; i < n; i++)
                points[i] = strength * ((i % 2 == 1 ? 1 : -1) * (fadeOut ? 1 - (float)i / n : 1));
            return points;
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.color.a, 0, 0), v =>
            {
                Color c = target.color;
                c.a = v.x;
                target.color = c;
            }, new Vector3(endValue, 0, 0), duration);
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
