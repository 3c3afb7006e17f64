// Stand-in for the DOTween tweening library (DG.Tweening): tweens, sequences and eases that move values over
// simulated time (Time.deltaTime), driven each frame by a component of their own as the library does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// DOTween also has Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// DOTween has FastBeyond360 between Fast and WorldAxisAdd, so here WorldAxisAdd and
    /// LocalAxisAdd are one lower as numbers.
    /// </summary>
    public enum RotateMode { Fast, WorldAxisAdd, LocalAxisAdd }
    public enum Ease
    {
        Linear = 1, InQuad = 5, OutQuad = 6, OutQuart = 12, InExpo = 17, InOutElastic = 25, InBack = 26, OutBack = 27, InOutBack = 28
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent driver;

        static DOTween() { Engine.OnReset += () => tweens.Clear(); }

        public static Sequence Sequence() => new Sequence();

        public static int KillAll()
        {
            int n = 0;
            foreach (Tween t in tweens)
                if (t.Alive && !t.nested) { t.killed = true; n++; }
            return n;
        }

        internal static void Add(Tween t)
        {
            if (driver == null)
            {
                driver = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
                Object.DontDestroyOnLoad(driver.gameObject);
            }
            tweens.Add(t);
        }

        // Tweens made during this update start on the next one.
        internal static void Tick(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.nested) continue;
                try { t.Advance(dt); }
                catch (Exception e) { t.killed = true; Debug.LogWarning("DOTween: a failing tween was killed: " + e); }
            }
            tweens.RemoveAll(t => !t.Alive || t.nested);
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Tick(Time.deltaTime);
    }

    public abstract class Tween
    {
        internal Object target;
        internal bool targeted, nested, killed, completed, started;
        internal float delay, duration;
        internal double time; // double, so that frames of 1/60 s add up to whole seconds
        internal int loops = 1, done;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        const double Eps = 1e-6;

        protected Tween() { DOTween.Add(this); }

        internal bool Alive => !killed && !completed;
        internal float Span => delay + duration * (loops < 0 ? 1 : loops);
        // A tween whose target was destroyed is killed without error.
        internal virtual bool Lost => targeted && target == null;

        internal void Advance(float dt)
        {
            if (!Alive) return;
            if (Lost) { killed = true; return; }
            time += dt;
            if (time < delay - Eps) return;
            if (!started) { started = true; Startup(); }
            double p;
            while ((p = time - delay - (double)done * duration) >= duration - Eps)
            {
                Apply(duration);
                if (killed) return;
                if (++done == loops) { completed = true; Call(onComplete); return; }
                Restart();
                if (duration <= 0) return;
            }
            Apply((float)Math.Max(p, 0));
        }

        internal void Reset() { time = 0; done = 0; completed = false; Restart(); }
        internal virtual void Startup() { }
        internal abstract void Apply(float p);
        internal abstract void Restart();

        internal static void Call(TweenCallback cb)
        {
            try { cb?.Invoke(); }
            catch (Exception e) { Debug.LogWarning("DOTween: error in a tween callback: " + e); }
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        internal Vector3 start, end;
        internal Func<Vector3, float, Vector3> eval; // (start, 0..1) for a path other than start to end
        bool from;

        internal Tweener(Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            this.target = target;
            targeted = !ReferenceEquals(target, null);
            this.get = get;
            this.set = set;
            this.end = end;
            this.duration = duration;
        }

        internal void SetFrom() { from = true; start = end; end = get(); set(start); }
        internal override void Startup() { if (!from) start = get(); }
        internal override void Restart() { if (started) Apply(0); }

        internal override void Apply(float p)
        {
            float k = duration > 0 ? p / duration : 1;
            if (loopType == LoopType.Yoyo && done % 2 == 1) k = 1 - k;
            set(eval != null ? eval(start, k) : start + (end - start) * Eases.Evaluate(ease, k));
        }
    }

    public class Sequence : Tween
    {
        List<(float at, Tween tween, TweenCallback cb)> items = new List<(float, Tween, TweenCallback)>();
        float lastInsert, last = -1;

        internal Sequence() { }

        internal override bool Lost => items.Any(i => i.tween != null && i.tween.Lost);

        public Sequence Append(Tween t) => Put(duration, t);
        public Sequence Join(Tween t) => Put(lastInsert, t);
        public Sequence AppendInterval(float interval) { lastInsert = duration; duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback cb) { lastInsert = duration; items.Add((duration, null, cb)); return this; }

        public Sequence PrependInterval(float interval)
        {
            items = items.Select(i => (i.at + interval, i.tween, i.cb)).ToList();
            duration += interval;
            lastInsert = 0;
            return this;
        }

        Sequence Put(float at, Tween t)
        {
            t.nested = true;
            lastInsert = at;
            items.Add((at, t, null));
            duration = Math.Max(duration, at + t.Span);
            return this;
        }

        internal override void Startup() => items = items.OrderBy(i => i.at).ToList();

        // Plays the children in order up to `to`; callbacks fire once the sequence passes their place.
        internal override void Apply(float to)
        {
            to += 1e-5f; // float rounding of the clock must not hold a callback back a frame
            // Children always play forward, so a Yoyo loop on a sequence replays it from the start
            // here, where DOTween plays it backwards.
            foreach (var (at, tween, cb) in items)
            {
                if (killed) return;
                if (cb != null) { if (at > last && at <= to) Call(cb); }
                else if (to >= at)
                {
                    tween.Advance((float)(to - at - tween.time));
                    if (tween.killed) { killed = true; return; }
                }
            }
            last = to;
        }

        internal override void Restart()
        {
            for (int i = items.Count - 1; i >= 0; i--)
                if (items[i].tween is Tween t && t.started) t.Reset();
            last = -1;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        // From() sets the target to the given value at once and tweens back to where it was.
        public static T From<T>(this T t) where T : Tweener { t.SetFrom(); return t; }

        // On a sequence the delay is an interval put before it.
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t is Sequence s) s.PrependInterval(delay); else t.delay = delay;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// DOTween's Kill takes an optional complete flag that jumps to the end first; this stub
        /// has no such argument.
        /// </summary>
        public static void Kill(this Tween t) { if (t != null) t.killed = true; }
    }

    // DOTween's eases (Penner's equations; Back overshoot and Elastic amplitude 1.70158, Elastic period 0.3, 0.45 in InOut).
    static class Eases
    {
        const float S = 1.70158f;

        internal static float Evaluate(Ease e, float t)
        {
            if (e <= Ease.Linear) return t;
            int f = ((int)e - 2) / 3, kind = ((int)e - 2) % 3;
            if (kind == 0) return In(f, t, false);
            if (kind == 1) return Out(f, t, false);
            return t < 0.5f ? In(f, 2 * t, true) / 2 : 0.5f + Out(f, 2 * t - 1, true) / 2;
        }

        // families used: 1 Quad, 3 Quart, 5 Expo, 7 Elastic, 8 Back
        static float In(int f, float t, bool inOut)
        {
            switch (f)
            {
                case 5: return t == 0 ? 0 : MathF.Pow(2, 10 * (t - 1));
                case 7: return t <= 0 || t >= 1 ? t : -(S * MathF.Pow(2, 10 * (t - 1)) * Wave(t - 1, inOut));
                case 8: float s = inOut ? S * 1.525f : S; return t * t * ((s + 1) * t - s);
                default: return MathF.Pow(t, f + 1);
            }
        }

        static float Out(int f, float t, bool inOut)
        {
            if (f == 7) return t <= 0 || t >= 1 ? t : S * MathF.Pow(2, -10 * t) * Wave(t, inOut) + 1;
            return 1 - In(f, 1 - t, inOut);
        }

        static float Wave(float t, bool inOut)
        {
            float period = inOut ? 0.45f : 0.3f, shift = period / (2 * MathF.PI) * MathF.Asin(1 / S);
            return MathF.Sin((t - shift) * 2 * MathF.PI / period);
        }
    }
}
