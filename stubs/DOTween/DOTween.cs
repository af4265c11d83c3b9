// Stand-in for DOTween's DOTween class and tween settings (DG.Tweening): creates, drives and controls tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent driver;

        internal static T Add<T>(T t) where T : Tween
        {
            if (driver == null)
            {
                // A destroyed driver means the engine was reset: its tweens went with it.
                if (!ReferenceEquals(driver, null)) tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
            return t;
        }

        // Advances every playing tween of that loop kind; called by the driver.
        internal static void Step(bool fixedLoop, float dt)
        {
            if (tweens.Count == 0) return;
            Tween[] snap = tweens.ToArray();
            for (int i = 0; i < snap.Length; i++)
            {
                Tween t = snap[i];
                if (!t.active || (t.updateType == UpdateType.Fixed) != fixedLoop) continue;
                if (t.TargetGone()) t.active = false;
                else if (t.playing) t.GoTo(t.position + dt);
            }
            tweens.RemoveAll(x => !x.active);
        }

        static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            return Add(new ValueTweener<T>(getter, setter, endValue, duration, lerp, add));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t), (a, b) => a + b);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Make(getter, setter, endValue, duration,
                (a, b, t) => new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t),
                (a, b) => new Vector2(a.x + b.x, a.y + b.y));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Make(getter, setter, endValue, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        // Kills the tweens whose target or id is targetOrId; complete first sends them to their end.
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null) return 0;
            int n = 0;
            Tween[] snap = tweens.ToArray();
            for (int i = 0; i < snap.Length; i++)
            {
                if (snap[i].active && Matches(snap[i], targetOrId))
                {
                    snap[i].Kill(complete);
                    n++;
                }
            }
            tweens.RemoveAll(x => !x.active);
            return n;
        }

        public static int PauseAll() { return SetPlaying(null, false); }
        public static int PlayAll() { return SetPlaying(null, true); }

        internal static int SetPlaying(object targetOrId, bool playing)
        {
            int n = 0;
            for (int i = 0; i < tweens.Count; i++)
            {
                Tween t = tweens[i];
                if (t.active && t.playing != playing && (targetOrId == null || Matches(t, targetOrId)))
                {
                    t.playing = playing;
                    n++;
                }
            }
            return n;
        }

        static bool Matches(Tween t, object targetOrId)
        {
            return Equals(t.id, targetOrId) || Equals(t.target, targetOrId);
        }
    }

    // The hidden object that plays the tweens each frame (Update) and each fixed step (FixedUpdate).
    public class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.Step(false, Time.deltaTime); }
        void FixedUpdate() { DOTween.Step(true, Time.deltaTime); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.easeType = ease; return t; }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : (loops < 0 ? -1 : loops);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.isRelative = isRelative; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }

        /// <summary>
        /// isIndependentUpdate is ignored here and every tween steps with the scaled
        /// Time.deltaTime. In DOTween, true makes the tween ignore Time.timeScale.
        /// </summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            t.updateType = updateType;
            return t;
        }

        // Path tweens: the target faces the point lookAhead (0..1 of the path) ahead of it.
        public static T SetLookAt<T>(this T t, float lookAhead) where T : Tween { t.lookAhead = Math.Max(0f, lookAhead); return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) { s.Place(s.duration, t); return s; }
    }
}
