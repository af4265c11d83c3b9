// Stand-in for DOTween's tween types (DG.Tweening): Tween, Tweener and Sequence, played on game time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum LoopType { Restart, Yoyo, Incremental }
    /// <summary>
    /// Only Normal and Fixed exist here, while DOTween's UpdateType also has Late and Manual.
    /// </summary>
    public enum UpdateType { Normal, Fixed }
    /// <summary>
    /// DOTween's RotateMode also has WorldAxisAdd, which this stub lacks.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom }
    /// <summary>
    /// Only Full3D exists here, while DOTween also offers the Ignore, TopDown2D and Sidescroller2D
    /// path modes.
    /// </summary>
    public enum PathMode { Full3D }

    public abstract class Tween
    {
        public object id;
        public object target;

        internal float delay;
        internal float duration;
        internal int loops = 1;                 // -1 = infinite
        internal LoopType loopType;
        internal Ease easeType = Ease.OutQuad;  // DOTween's default ease
        internal bool isRelative;
        internal UpdateType updateType;
        internal float lookAhead = -1f;         // >= 0: path tweens face along the path
        internal TweenCallback onStart, onUpdate, onComplete;

        internal bool active = true;            // false once killed or finished
        internal bool playing = true;
        internal bool sequenced;                // owned by a Sequence, not by the manager
        internal bool started;
        internal bool completed;
        internal float position;                // time played, delay included

        const float Epsilon = 1e-4f;            // absorbs float drift of summed frame times

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; }
        }

        internal abstract void Startup();
        internal abstract void Apply(float loopTime, int loop);

        // Moves the tween to time t (delay included), applies its value and fires its callbacks.
        internal void GoTo(float t)
        {
            if (completed) return;
            position = t;
            if (t < delay) return;
            if (!started)
            {
                started = true;
                Startup();
                if (onStart != null) onStart();
                if (!active) return;
            }
            float p = t - delay;
            int loop = 0;
            float lt = p;
            bool done = false;
            if (duration <= 0f)
            {
                done = true;
                lt = 0f;
            }
            else if (loops >= 0 && p >= duration * loops - Epsilon)
            {
                done = true;
                loop = loops - 1;
                lt = duration;
            }
            else
            {
                loop = (int)(p / duration);
                lt = p - loop * duration;
            }
            Apply(lt, loop);
            if (!active) return;
            if (onUpdate != null) onUpdate();
            if (done && active)
            {
                completed = true;
                if (!sequenced) active = false;
                if (onComplete != null) onComplete();
            }
        }

        // Stops the tween for good; with complete it first jumps to its end (firing OnComplete).
        internal virtual void Kill(bool complete)
        {
            if (!active) return;
            if (complete && loops >= 0 && !completed) GoTo(FullDuration);
            active = false;
        }

        // True when the tween's target is a destroyed engine object.
        internal virtual bool TargetGone()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }
    }

    public abstract class Tweener : Tween
    {
        internal override void Apply(float loopTime, int loop)
        {
            float u = duration > 0f ? loopTime / duration : 1f;
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) u = 1f - u;
            ApplyEased(EaseCurve.Evaluate(easeType, u), loopType == LoopType.Incremental ? loop : 0);
        }

        // e: eased progress (may overshoot 0..1); increments: completed Incremental loops.
        internal abstract void ApplyEased(float e, int increments);
    }

    // Tweens one value through a getter and a setter; start read when the tween starts.
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly T endSet;
        readonly Func<T, T, float, T> lerp;     // unclamped
        readonly Func<T, T, T> add;
        T start, end;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.getter = getter;
            this.setter = setter;
            endSet = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
        }

        internal override void Startup()
        {
            start = getter();
            end = isRelative ? add(start, endSet) : endSet;
        }

        internal override void ApplyEased(float e, int increments)
        {
            setter(lerp(start, end, e + increments));
        }
    }

    // Moves a transform along waypoints from its position at start, at constant speed.
    internal sealed class PathTweener : Tweener
    {
        readonly Transform tr;
        readonly Vector3[] waypoints;
        readonly PathType pathType;
        readonly int resolution;
        Vector3[] pts;
        float[] lens;     // cumulative length at each sample
        float[] prms;     // curve parameter at each sample (segment index + fraction)

        internal PathTweener(Transform tr, Vector3[] waypoints, float duration, PathType pathType, int resolution)
        {
            this.tr = tr;
            this.waypoints = waypoints;
            this.duration = duration;
            this.pathType = pathType;
            this.resolution = Math.Max(1, resolution);
            target = tr;
        }

        internal override void Startup()
        {
            pts = new Vector3[waypoints.Length + 1];
            pts[0] = tr.position;
            for (int i = 0; i < waypoints.Length; i++) pts[i + 1] = waypoints[i];
            int segs = pts.Length - 1;
            int per = pathType == PathType.Linear ? 1 : resolution;
            int n = segs * per + 1;
            lens = new float[n];
            prms = new float[n];
            Vector3 prev = pts[0];
            for (int i = 1; i < n; i++)
            {
                prms[i] = (float)i / per;
                Vector3 p = Eval(prms[i]);
                lens[i] = lens[i - 1] + (p - prev).magnitude;
                prev = p;
            }
        }

        Vector3 Eval(float s)
        {
            int segs = pts.Length - 1;
            if (segs < 1) return pts[0];
            int i = Math.Min((int)s, segs - 1);
            float f = s - i;
            Vector3 p1 = pts[i], p2 = pts[i + 1];
            if (pathType == PathType.Linear) return p1 + (p2 - p1) * f;
            Vector3 p0 = i > 0 ? pts[i - 1] : p1 * 2f - p2;
            Vector3 p3 = i + 2 < pts.Length ? pts[i + 2] : p2 * 2f - p1;
            float f2 = f * f, f3 = f2 * f;
            return (p1 * 2f + (p2 - p0) * f + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * f2
                + (p1 * 3f - p0 - p2 * 3f + p3) * f3) * 0.5f;
        }

        // Point at eased progress u (0..1) of the path's length.
        Vector3 PointAt(float u)
        {
            int last = lens.Length - 1;
            float total = lens[last];
            if (last == 0 || total <= 0f) return pts[pts.Length - 1];
            float d = Math.Max(0f, Math.Min(1f, u)) * total;
            int i = 0;
            while (i < last - 1 && lens[i + 1] < d) i++;
            float seg = lens[i + 1] - lens[i];
            float f = seg > 0f ? (d - lens[i]) / seg : 0f;
            return Eval(prms[i] + (prms[i + 1] - prms[i]) * f);
        }

        internal override void ApplyEased(float e, int increments)
        {
            Vector3 pos = PointAt(e);
            tr.position = pos;
            if (lookAhead < 0f) return;
            Vector3 dir = e + lookAhead <= 1f ? PointAt(e + lookAhead) - pos : pos - PointAt(e - Math.Max(lookAhead, 0.0001f));
            float flat = (float)Math.Sqrt(dir.x * dir.x + dir.z * dir.z);
            if (flat * flat + dir.y * dir.y < 1e-10f) return;
            const float deg = (float)(180.0 / Math.PI);
            tr.rotation = Quaternion.Euler(-(float)Math.Atan2(dir.y, flat) * deg, (float)Math.Atan2(dir.x, dir.z) * deg, 0f);
        }
    }

    // A timeline of tweens; appended tweens (with their own delays) run one after another.
    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> items = new List<Tween>();
        internal readonly List<float> starts = new List<float>();

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal override void Startup() { }

        /// <summary>
        /// Sequence time reaches its items unchanged. An ease or Yoyo loops set on a Sequence
        /// therefore change nothing here, unlike DOTween, which eases and yoyos a Sequence's whole
        /// timeline.
        /// </summary>
        internal override void Apply(float loopTime, int loop)
        {
            for (int i = 0; i < items.Count; i++)
            {
                Tween c = items[i];
                float local = loopTime - starts[i];
                if (!c.active || c.completed || local < 0f) continue;
                c.GoTo(Math.Min(local, c.FullDuration));
                if (!active) return;
            }
        }

        internal void Place(float at, Tween t)
        {
            DOTween.tweens.Remove(t);
            t.sequenced = true;
            items.Add(t);
            starts.Add(at);
            // Here a nested tween with infinite loops keeps them, and only one of its loops counts
            // toward the Sequence's length. DOTween instead changes such loops to 1 and logs a
            // warning.
            float len = t.loops < 0 ? t.delay + t.duration : t.FullDuration;
            duration = Math.Max(duration, at + len);
        }

        internal override void Kill(bool complete)
        {
            base.Kill(complete);
            for (int i = 0; i < items.Count; i++) items[i].active = false;
        }

        internal override bool TargetGone()
        {
            if (base.TargetGone()) return true;
            for (int i = 0; i < items.Count; i++) if (items[i].TargetGone()) return true;
            return false;
        }
    }
}
