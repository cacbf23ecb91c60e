// Stand-in for DOTween (DG.Tweening): Transform shortcuts and tween control. Only what the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Easing curves, in DOTween's order (the game's fields pick one in the inspector).
    /// Unset plays as OutQuad, DOTween's default.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        OutQuad,
        InOutQuart
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum PathType
    {
        Linear
    }

    public enum PathMode
    {
        Full3D
    }

    /// <summary>
    /// A running animation of one Transform value. It starts at once from the value its target has
    /// when it is created and is advanced by TweenRunner every frame by game time. When it reaches
    /// its end (after its loops) it runs OnComplete and is then killed, which runs OnKill.
    /// </summary>
    public abstract class Tween
    {
        // Frame times summed in floats fall a hair short (60 x 1/60 < 1), so an end this close
        // counts as reached, on the frame where it is due.
        private const float TimeTolerance = 0.0001f;

        internal Transform target;
        internal float duration;
        // Time into the current loop.
        internal float elapsed;
        // -1 loops forever.
        internal int loops = 1;
        internal int completedLoops;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.Unset;
        // True on the backward legs of a Yoyo loop.
        internal bool backward;
        internal bool paused;
        internal bool killed;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;

        internal Tween(Transform target, float duration)
        {
            this.target = target;
            this.duration = duration;
            TweenRunner.Add(this);
        }

        /// <summary>Writes the value at eased position p (0 = start, 1 = end) to the target.</summary>
        internal abstract void Apply(float p);

        /// <summary>Moves start and end on by one loop's change (LoopType.Incremental).</summary>
        internal abstract void Increment();

        /// <summary>False once the tween is paused or killed (which includes completed).</summary>
        public bool IsPlaying()
        {
            return !killed && !paused;
        }

        /// <summary>Kills without any callback (destroyed target, scene reset).</summary>
        internal void KillQuietly()
        {
            killed = true;
        }

        internal void Step(float dt)
        {
            elapsed += dt;
            bool finished = false;
            if (!(duration > 0f))
            {
                // A zero (or invalid) duration reaches its end on the first update. Endless loops of
                // nothing just stay at the end.
                finished = loops >= 0;
                ApplyEnd();
            }
            else
            {
                while (elapsed + TimeTolerance >= duration)
                {
                    if (loops >= 0 && completedLoops + 1 >= loops)
                    {
                        finished = true;
                        elapsed = duration;
                        break;
                    }
                    elapsed -= duration;
                    completedLoops++;
                    switch (loopType)
                    {
                        case LoopType.Yoyo:
                            backward = !backward;
                            break;
                        case LoopType.Incremental:
                            Increment();
                            break;
                    }
                }
                Apply(Evaluate(elapsed / duration));
            }

            TweenRunner.Invoke(onUpdate);
            if (killed || !finished)
            {
                return;
            }
            TweenRunner.Invoke(onComplete);
            this.Kill();
        }

        internal void ApplyEnd()
        {
            Apply(Evaluate(1f));
        }

        private float Evaluate(float t)
        {
            if (t < 0f)
            {
                t = 0f;
            }
            else if (t > 1f)
            {
                t = 1f;
            }
            // A Yoyo leg going back plays the same curve reversed in time.
            return backward ? EaseCurve.Evaluate(ease, 1f - t) : EaseCurve.Evaluate(ease, t);
        }
    }

    /// <summary>
    /// A tween along a polyline of values: two points for a plain from-to tween, or the start
    /// followed by the path's points for DOLocalPath (constant speed by length).
    /// </summary>
    public class Tweener : Tween
    {
        private readonly Vector3[] points;
        private readonly bool isPath;
        private readonly Action<Vector3> setter;

        internal Tweener(Transform target, float duration, Vector3[] points, bool isPath, Action<Vector3> setter)
            : base(target, duration)
        {
            this.points = points;
            this.isPath = isPath;
            this.setter = setter;
        }

        internal override void Apply(float p)
        {
            setter(ValueAt(p));
        }

        internal override void Increment()
        {
            Vector3 change = points[points.Length - 1] - points[0];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = points[i] + change;
            }
        }

        private Vector3 ValueAt(float p)
        {
            if (!isPath)
            {
                // Unclamped, so overshooting eases (Back, Elastic) overshoot.
                Vector3 a = points[0];
                Vector3 b = points[1];
                return new Vector3(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p, a.z + (b.z - a.z) * p);
            }

            if (p < 0f)
            {
                p = 0f;
            }
            else if (p > 1f)
            {
                p = 1f;
            }
            float total = 0f;
            for (int i = 1; i < points.Length; i++)
            {
                total += Length(points[i] - points[i - 1]);
            }
            if (total <= 0f)
            {
                return points[points.Length - 1];
            }
            float along = p * total;
            for (int i = 1; i < points.Length; i++)
            {
                Vector3 a = points[i - 1];
                Vector3 b = points[i];
                float segment = Length(b - a);
                if (along <= segment || i == points.Length - 1)
                {
                    float f = segment > 0f ? Math.Min(along / segment, 1f) : 1f;
                    return new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f);
                }
                along -= segment;
            }
            return points[points.Length - 1];
        }

        private static float Length(Vector3 v)
        {
            return MathF.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
        }
    }

    /// <summary>The Transform shortcuts the game calls.</summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            Vector3[] points = { new Vector3(target.position.x, 0f, 0f), new Vector3(endValue, 0f, 0f) };
            return new Tweener(target, duration, points, false, v =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(v.x, p.y, p.z);
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            Vector3[] points = { new Vector3(0f, target.position.y, 0f), new Vector3(0f, endValue, 0f) };
            return new Tweener(target, duration, points, false, v =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(p.x, v.y, p.z);
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3[] points = { target.position, endValue };
            return new Tweener(target, duration, points, false, v => target.position = v);
        }

        /// <summary>
        /// Moves localPosition along straight lines from where it is through each point of path,
        /// at constant speed (the eased time is a share of the total length).
        /// </summary>
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode)
        {
            int count = path == null ? 0 : path.Length;
            Vector3[] points = new Vector3[count + 1];
            points[0] = target.localPosition;
            for (int i = 0; i < count; i++)
            {
                points[i + 1] = path[i];
            }
            return new Tweener(target, duration, points, true, v => target.localPosition = v);
        }

        /// <summary>Turns to the given euler angles the shortest way round.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.eulerAngles;
            Vector3 end = new Vector3(
                start.x + ShortestTurn(start.x, endValue.x),
                start.y + ShortestTurn(start.y, endValue.y),
                start.z + ShortestTurn(start.z, endValue.z));
            Vector3[] points = { start, end };
            return new Tweener(target, duration, points, false, v => target.rotation = Quaternion.Euler(v.x, v.y, v.z));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3[] points = { target.localScale, endValue };
            return new Tweener(target, duration, points, false, v => target.localScale = v);
        }

        // Signed angle in (-180, 180] that turns from to to.
        private static float ShortestTurn(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d <= -180f)
            {
                d += 360f;
            }
            return d;
        }
    }

    /// <summary>Chained settings; each returns the tween it was called on, typed as it was.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>loops is the number of plays in all; -1 plays forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            t.loopType = loopType;
            return t;
        }

        /// <summary>Runs after each update's new value is written. Replaces any earlier one.</summary>
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        /// <summary>Runs when the tween reaches its end, before it is killed. Replaces any earlier one.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Runs once when the tween is killed, completed or not. Replaces any earlier one.</summary>
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// Stops the tween for good and runs OnKill once. With complete set, it first jumps to its
        /// end and runs OnComplete. Killing a killed or missing tween does nothing.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed)
            {
                return;
            }
            if (complete)
            {
                t.ApplyEnd();
                TweenRunner.Invoke(t.onComplete);
                if (t.killed)
                {
                    return;
                }
            }
            t.killed = true;
            TweenRunner.Invoke(t.onKill);
        }

        /// <summary>Stops advancing the tween where it is; it stays alive. A missing tween is left be.</summary>
        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.paused = true;
            }
            return t;
        }
    }

    /// <summary>
    /// Advances every live tween once per frame; the engine calls Update from its frame and Clear
    /// on a scene reset.
    /// </summary>
    internal static class TweenRunner
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            tweens.Add(tween);
        }

        internal static void Update(float dt)
        {
            // A snapshot: tweens made inside callbacks start on the next frame.
            Tween[] snapshot = tweens.ToArray();
            foreach (Tween tween in snapshot)
            {
                if (tween.killed)
                {
                    continue;
                }
                if (tween.target == null)
                {
                    // The target was destroyed: no OnComplete, no OnKill.
                    tween.KillQuietly();
                    continue;
                }
                if (tween.paused)
                {
                    continue;
                }
                try
                {
                    tween.Step(dt);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        /// <summary>Kills every tween silently.</summary>
        internal static void Clear()
        {
            foreach (Tween tween in tweens)
            {
                tween.KillQuietly();
            }
            tweens.Clear();
        }

        /// <summary>Runs a game callback; what it throws is logged and the update goes on.</summary>
        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>Easing curves over t in [0, 1]: 0 at the start, 1 at the end.</summary>
    internal static class EaseCurve
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutQuart:
                    return t < 0.5f ? 8f * t * t * t * t : 1f - 0.5f * MathF.Pow(2f - 2f * t, 4);
                default:
                    // OutQuad, and Unset, which plays as OutQuad.
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }
}
