// Stand-in for DOTween's core (DG.Tweening): tweens, sequences, eases and the tween manager.
// A small real tween engine: every tween is advanced once a frame through Engine.LateTick.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This stub has only these seven eases, where DOTween's Ease has many more.
    /// </summary>
    public enum Ease { Linear, OutQuad, InCubic, OutCubic, InExpo, OutCirc, OutBounce }
    public enum LoopType { Restart, Yoyo }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Sidescroller2D }

    public static class DOTween
    {
        /// <summary>
        /// Only a Color overload of To exists in this stub, where DOTween's To has overloads for
        /// many value types.
        /// </summary>
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            new ValueTweener<Color>(null, () => getter(), c => setter(c), endValue, duration, TweenMath.LerpColor);

        /// <summary>Tweens only the alpha of a colour.</summary>
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) =>
            new ValueTweener<float>(null, () => getter().a, a => { Color c = getter(); c.a = a; setter(c); },
                endValue, duration, TweenMath.LerpFloat);

        public static Sequence Sequence() => new Sequence();
    }

    /// <summary>A tween: delay, duration, loops, ease, callbacks. Times run from the end of the delay.</summary>
    public abstract class Tween
    {
        internal float duration, delay, waited, elapsed, at;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool unscaled, started, finished, nested;
        internal TweenCallback onStart, onComplete;
        internal Object target;

        internal Tween(Object target, float duration, Ease ease)
        {
            this.target = target;
            this.duration = duration < 0 ? 0 : duration;
            this.ease = ease;
            TweenManager.Add(this);
        }

        /// <summary>Applies the tween at the eased fraction (0 = start, 1 = end) of one loop.</summary>
        internal abstract void Apply(float fraction);

        internal int LoopCount => nested && loops < 0 ? 1 : loops;
        internal float FullDuration => duration * System.Math.Max(LoopCount, 1);
        internal bool TargetLost() => !ReferenceEquals(target, null) && target == null;

        /// <summary>One frame of a tween that is not in a sequence.</summary>
        internal void Update(float dt)
        {
            if (TargetLost()) { finished = true; return; }
            if (waited < delay - 1e-4f)
            {
                waited += dt;
                if (waited < delay - 1e-4f) return;
                dt = System.Math.Max(0f, waited - delay);
            }
            elapsed += dt;
            Run(elapsed);
        }

        /// <summary>Moves the tween to <paramref name="time"/> seconds after its start.</summary>
        internal void Run(float time)
        {
            if (!started) { started = true; TweenMath.Call(onStart); }
            int n = LoopCount;
            bool done = n >= 0 && time >= duration * n - 1e-4f;
            int loop;
            float local;
            if (done) { loop = System.Math.Max(n, 1) - 1; local = duration; }
            else if (duration <= 0) { loop = 0; local = 0; }
            else { loop = (int)(time / duration); local = time - loop * duration; }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = duration - local;
            Apply(TweenMath.Evaluate(ease, duration > 0 ? local / duration : 1f));
            if (done && !finished)
            {
                finished = true;
                TweenMath.Call(onComplete);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(Object target, float duration) : base(target, duration, Ease.OutQuad) { }

        /// <summary>From(): jump to the given value now and tween back to the current one.</summary>
        internal abstract void MakeFrom();
    }

    /// <summary>Tweens one value through a getter and setter; start is read when the tween starts.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly System.Func<T> get;
        private readonly System.Action<T> set;
        private readonly System.Func<T, T, float, T> lerp;
        private T from, to;
        private bool captured;

        internal ValueTweener(Object target, System.Func<T> get, System.Action<T> set, T endValue, float duration,
            System.Func<T, T, float, T> lerp) : base(target, duration)
        {
            this.get = get;
            this.set = set;
            this.lerp = lerp;
            to = endValue;
        }

        internal override void Apply(float fraction)
        {
            if (!captured) { from = get(); captured = true; }
            set(lerp(from, to, fraction));
        }

        internal override void MakeFrom()
        {
            if (captured) return;
            from = to;
            to = get();
            captured = true;
            set(from);
        }
    }

    /// <summary>Tweens placed on a timeline; its own ease runs over the whole timeline.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> items = new List<Tween>();
        private float lastInsert;

        internal Sequence() : base(null, 0f, Ease.Linear) { }

        internal Sequence Insert(float position, Tween t)
        {
            TweenManager.Remove(t);
            t.nested = true;
            lastInsert = position;
            t.at = position + t.delay;
            items.Add(t);
            duration = System.Math.Max(duration, t.at + t.FullDuration);
            return this;
        }

        /// <summary>Adds the tween at the end of the sequence.</summary>
        public Sequence Append(Tween t) => Insert(duration, t);

        /// <summary>Adds the tween at the same position as the last one added.</summary>
        public Sequence Join(Tween t) => Insert(lastInsert, t);

        internal override void Apply(float fraction)
        {
            float time = fraction * duration;
            foreach (var t in items)
            {
                // A nested tween that has finished stays finished, so when the sequence loops or
                // yoyos, its items are not played again here, unlike DOTween, which replays a
                // sequence's nested tweens on each loop.
                if (t.finished || time < t.at) continue;
                if (t.TargetLost()) { finished = true; return; }
                t.Run(time - t.at);
            }
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static bool subscribed;

        static TweenManager()
        {
            Engine.ResetStatics += () => { tweens.Clear(); subscribed = false; };
        }

        internal static void Add(Tween t)
        {
            if (!subscribed) { Engine.LateTick += Tick; subscribed = true; }
            tweens.Add(t);
        }

        internal static void Remove(Tween t) => tweens.Remove(t);

        /// <summary>Tweens made during this tick are not in the snapshot: they start next tick.</summary>
        private static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.finished || t.nested) continue;
                try { t.Update(t.unscaled ? unscaledDeltaTime : deltaTime); }
                catch (System.Exception e) { t.finished = true; Debug.LogException(e); }
            }
            tweens.RemoveAll(t => t.finished || t.nested);
        }
    }

    /// <summary>Eases, interpolation, shake and path helpers.</summary>
    internal static class TweenMath
    {
        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (System.Exception e) { Debug.LogException(e); }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
                case Ease.InExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
                case Ease.OutCirc: t -= 1f; return Mathf.Sqrt(System.Math.Max(0f, 1f - t * t));
                case Ease.OutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return t;
            }
        }

        internal static float LerpFloat(float a, float b, float t) => a + (b - a) * t;
        internal static Vector2 LerpVector2(Vector2 a, Vector2 b, float t) => a + (b - a) * t;
        internal static Vector3 LerpVector3(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
        internal static Color LerpColor(Color a, Color b, float t) =>
            new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);

        /// <summary>Offsets of a shake: 0, then <c>vibrato</c> a second random directions of falling strength, then 0.</summary>
        internal static Vector3[] ShakeOffsets(float duration, float strength, int vibrato, float randomness)
        {
            int n = System.Math.Max(2, (int)(vibrato * duration));
            var points = new Vector3[n + 1];
            Vector3 dir = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
            if (dir == Vector3.zero) dir = Vector3.up;
            for (int i = 1; i < n; i++)
            {
                points[i] = dir * (strength * (n - i + 1) / n);
                float r = randomness;
                dir = Quaternion.Euler(Random.Range(-r, r), Random.Range(-r, r), Random.Range(-r, r)) * -dir;
            }
            return points;
        }

        /// <summary>A polyline through start and the waypoints; CatmullRom is sampled as a smooth curve.</summary>
        internal static List<Vector3> BuildPath(Vector3 start, Vector3[] waypoints, PathType type)
        {
            var p = new List<Vector3> { start };
            foreach (var w in waypoints) if (Vector3.Distance(p[p.Count - 1], w) > 1e-4f) p.Add(w);
            if (type != PathType.CatmullRom || p.Count < 3) return p;
            var curve = new List<Vector3> { p[0] };
            const int steps = 20;
            for (int i = 0; i < p.Count - 1; i++)
            {
                Vector3 p0 = p[System.Math.Max(i - 1, 0)], p1 = p[i], p2 = p[i + 1], p3 = p[System.Math.Min(i + 2, p.Count - 1)];
                for (int s = 1; s <= steps; s++)
                {
                    float t = (float)s / steps, t2 = t * t, t3 = t2 * t;
                    curve.Add(0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2
                        + (3f * p1 - p0 - 3f * p2 + p3) * t3));
                }
            }
            return curve;
        }

        /// <summary>The point at fraction <paramref name="f"/> of the polyline's length (constant speed).</summary>
        internal static Vector3 PointAt(List<Vector3> path, float f)
        {
            float total = 0;
            for (int i = 1; i < path.Count; i++) total += Vector3.Distance(path[i - 1], path[i]);
            if (total <= 0f) return path[path.Count - 1];
            float d = Mathf.Clamp01(f) * total;
            for (int i = 1; i < path.Count; i++)
            {
                float len = Vector3.Distance(path[i - 1], path[i]);
                if (d <= len && len > 0f) return LerpVector3(path[i - 1], path[i], d / len);
                d -= len;
            }
            return path[path.Count - 1];
        }
    }
}
