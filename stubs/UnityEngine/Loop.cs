// Stand-in for the Unity engine (not the engine): the frame loop, Time, MonoBehaviour, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Only deltaTime, fixedDeltaTime and time exist here, while Unity's Time also has timeScale,
    /// frameCount and unscaled times. Here game time grows by exactly EngineLoop.FrameTime each
    /// frame, not by real elapsed time.
    /// </summary>
    public static class Time
    {
        /// <summary>The frame step; fixedDeltaTime inside FixedUpdate and physics callbacks.</summary>
        public static float deltaTime => EngineLoop.inFixed ? fixedDeltaTime : EngineLoop.frameDelta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>Scaled game time; the fixed-step time inside FixedUpdate and physics callbacks.</summary>
        public static float time => (float)EngineLoop.Now;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal int waitFrame;
        internal double resumeAt;
        internal Coroutine waitingOn;
        internal Coroutine() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableCalled, startQueued;

        /// <summary>Runs at once up to the first yield; fails (null, error logged) on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Magic.Find(GetType(), methodName, null);
            if (m != null && typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
                return EngineLoop.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        public void StopCoroutine(string methodName) => EngineLoop.StopCoroutines(c => c.owner == this && c.methodName == methodName);

        /// <summary>Calls the method after time seconds of game time. As in Unity it still fires when the object is inactive; destroying it cancels.</summary>
        public void Invoke(string methodName, float time)
        {
            if (Magic.Find(GetType(), methodName, null) == null)
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
            else
                EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, at = EngineLoop.Now + time, frame = EngineLoop.frameCount });
        }

        public void CancelInvoke(string methodName) => EngineLoop.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }

    /// <summary>The Unity message methods of a script type, found once (private ones and base classes too).</summary>
    sealed class Magic
    {
        public MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, OnTriggerEnter, OnTriggerExit;
        static readonly Dictionary<Type, Magic> cache = new Dictionary<Type, Magic>();

        public static Magic Of(Type t)
        {
            Magic m;
            if (!cache.TryGetValue(t, out m))
                cache[t] = m = new Magic
                {
                    Awake = Find(t, "Awake", null), OnEnable = Find(t, "OnEnable", null), Start = Find(t, "Start", null),
                    FixedUpdate = Find(t, "FixedUpdate", null), Update = Find(t, "Update", null), LateUpdate = Find(t, "LateUpdate", null),
                    OnDisable = Find(t, "OnDisable", null), OnDestroy = Find(t, "OnDestroy", null),
                    OnTriggerEnter = Find(t, "OnTriggerEnter", typeof(Collider)), OnTriggerExit = Find(t, "OnTriggerExit", typeof(Collider)),
                };
            return m;
        }

        /// <summary>An instance method without parameters, or with one parameter that takes arg.</summary>
        public static MethodInfo Find(Type t, string name, Type arg)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || (arg != null && ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(arg))) return m;
                }
            return null;
        }
    }

    /// <summary>
    /// Stand-in only: the host's loop. Step() is one frame: pending Start calls; fixed steps for the
    /// time passed (each: FixedUpdate, then trigger events); Update; coroutines and Invoke; animators;
    /// LateUpdate; then pending destroys and a requested scene load.
    /// </summary>
    public static class EngineLoop
    {
        public static float FrameTime { get; set; } = 1f / 30f;

        internal static double time, fixedTime;
        internal static float frameDelta;
        internal static int frameCount;
        internal static bool inFrame, inFixed;
        internal static string pendingScene;
        internal static double Now => inFixed ? fixedTime : time;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Animator> animators = new List<Animator>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();

        internal sealed class Invocation { public MonoBehaviour owner; public string method; public double at; public int frame; }

        public static void Step()
        {
            if (inFrame) throw new InvalidOperationException("EngineLoop.Step called inside a frame.");
            inFrame = true;
            try
            {
                frameCount++;
                frameDelta = FrameTime;
                time += frameDelta;
                RunStarts();
                double step = Time.fixedDeltaTime;
                while (step > 0 && fixedTime + step <= time + 1e-7)
                {
                    fixedTime += step;
                    inFixed = true;
                    try { RunStarts(); RunPhase(m => m.FixedUpdate); PhysicsWorld.TriggerPass(); }
                    finally { inFixed = false; }
                }
                RunStarts();
                Input.BeginFrame();
                RunPhase(m => m.Update);
                RunCoroutinesAndInvokes();
                foreach (Animator a in animators.ToArray())
                    if (!a.destroyed && a.go.activeInHierarchy) a.Tick(frameDelta);
                RunPhase(m => m.LateUpdate);
                Input.EndFrame();
                ProcessDestroys();
            }
            finally { inFrame = false; }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                SceneManager.LoadNow(scene);
            }
        }

        /// <summary>Runs frames until the given game time has passed.</summary>
        public static void Advance(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds / FrameTime - 1e-4); i > 0; i--) Step();
        }

        /// <summary>Destroys every object (DontDestroyOnLoad ones too), clears the log and sets time back to 0; registered scenes stay.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parentTransform is null) DestroyNow(go);
            objects.Clear(); scripts.Clear(); colliders.Clear(); animators.Clear();
            pendingStart.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); PhysicsWorld.pairs.Clear();
            time = fixedTime = 0;
            frameDelta = 0f;
            frameCount = 0;
            pendingScene = null;
            SceneManager.activeScene = "";
            Input.Clear();
            Debug.TakeLog();
        }

        // ---- registration and activation ----

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour) scripts.Add((MonoBehaviour)c);
            else if (c is Collider) colliders.Add((Collider)c);
            else if (c is Animator) animators.Add((Animator)c);
        }

        /// <summary>Awake/OnEnable (on) or OnDisable and stopped coroutines (off) for the object and the children that follow it.</summary>
        internal static void SetHierarchyActive(GameObject go, bool on)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                if (on && !go.activeInHierarchy) return;
                MonoBehaviour mb = c as MonoBehaviour;
                if (on) ActivateComponent(c);
                else if (mb is null) c.OnActivation(false);
                else
                {
                    StopCoroutines(co => co.owner == mb);
                    if (mb.enableCalled) DisableScript(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.go.activeFlag && !child.go.destroyed) SetHierarchyActive(child.go, on);
        }

        internal static void ActivateComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb is null) { c.OnActivation(true); return; }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, Magic.Of(mb.GetType()).Awake);
            }
            if (!mb.enableCalled && !mb.destroyed && mb.go.activeInHierarchy) EnableScript(mb);
        }

        internal static void EnableScript(MonoBehaviour mb)
        {
            mb.enableCalled = true;
            Call(mb, Magic.Of(mb.GetType()).OnEnable);
            if (!mb.started && !mb.startQueued)
            {
                mb.startQueued = true;
                pendingStart.Add(mb);
            }
        }

        internal static void DisableScript(MonoBehaviour mb)
        {
            mb.enableCalled = false;
            Call(mb, Magic.Of(mb.GetType()).OnDisable);
        }

        /// <summary>Start, once, for every script enabled since; a script only gets updates after its Start.</summary>
        static void RunStarts()
        {
            for (int guard = 0; pendingStart.Count > 0 && guard < 100; guard++)
            {
                MonoBehaviour[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.startQueued = false;
                    if (mb.destroyed || mb.started || !mb.enableCalled) continue;
                    mb.started = true;
                    IEnumerator routine = Call(mb, Magic.Of(mb.GetType()).Start) as IEnumerator;
                    if (routine != null) StartCoroutine(mb, routine, null);
                }
            }
        }

        static void RunPhase(Func<Magic, MethodInfo> pick)
        {
            foreach (MonoBehaviour mb in scripts.ToArray())
                if (!mb.destroyed && mb.started && mb.enableCalled) Call(mb, pick(Magic.Of(mb.GetType())));
        }

        /// <summary>Calls a script method; an exception is logged and the loop goes on, as in Unity.</summary>
        internal static object Call(MonoBehaviour mb, MethodInfo m, params object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        /// <summary>OnTriggerEnter/OnTriggerExit(other) to every script on an active object.</summary>
        internal static void SendTrigger(GameObject go, bool enter, Collider other)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy)
                    Call(mb, enter ? Magic.Of(mb.GetType()).OnTriggerEnter : Magic.Of(mb.GetType()).OnTriggerExit, other);
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        /// <summary>yield null: next frame; WaitForSeconds: scaled game time; Coroutine or IEnumerator: until it ends.</summary>
        static void Resume(Coroutine co)
        {
            object current;
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
                current = co.routine.Current;
            }
            catch (Exception e) { Debug.LogException(e); co.done = true; return; }
            if (co.done) return;
            co.waitFrame = frameCount;
            co.resumeAt = current is WaitForSeconds ? Now + ((WaitForSeconds)current).seconds : double.MinValue;
            co.waitingOn = current is IEnumerator ? StartCoroutine(co.owner, (IEnumerator)current, null) : current as Coroutine;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine co in coroutines) if (!co.done && match(co)) co.done = true;
            coroutines.RemoveAll(co => co.done);
        }

        static void RunCoroutinesAndInvokes()
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && (co.waitingOn != null ? co.waitingOn.done : frameCount > co.waitFrame && time >= co.resumeAt)) Resume(co);
            coroutines.RemoveAll(co => co.done);
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.at > time || inv.frame >= frameCount || !invokes.Remove(inv)) continue;
                Call(inv.owner, Magic.Find(inv.owner.GetType(), inv.method, null));
            }
        }

        // ---- destroying ----

        internal static void Destroy(Object obj, float delay)
        {
            if ((object)obj == null || obj.destroyed) return;
            // Outside a frame, a Destroy with no delay takes effect at once here. Unity always
            // defers destruction until after the current update loop.
            if (!inFrame && delay <= 0f) DestroyNow(obj);
            else destroyQueue.Add(new KeyValuePair<Object, double>(obj, time + delay));
        }

        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                List<Object> due = new List<Object>();
                foreach (KeyValuePair<Object, double> p in destroyQueue) if (p.Value <= time + 1e-9) due.Add(p.Key);
                if (due.Count == 0) break;
                destroyQueue.RemoveAll(p => p.Value <= time + 1e-9);
                foreach (Object o in due) DestroyNow(o);
            }
            Compact();
        }

        internal static void Compact()
        {
            objects.RemoveAll(o => o.destroyed);
            scripts.RemoveAll(o => o.destroyed);
            colliders.RemoveAll(o => o.destroyed);
            animators.RemoveAll(o => o.destroyed);
        }

        /// <summary>OnDisable, then OnDestroy on scripts that were awake; then the object counts as null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go is object)
            {
                if (go.activeInHierarchy) SetHierarchyActive(go, false);
                ForTree(go, x => { foreach (Component k in x.components.ToArray()) SendDestroy(k); });
                ForTree(go, x => { x.destroyed = true; foreach (Component k in x.components) Forget(k); });
                if (go.transform.parentTransform is object) go.transform.parentTransform.children.Remove(go.transform);
                go.transform.parentTransform = null;
            }
            else if (c is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (c is object)
            {
                if (c is MonoBehaviour mb && mb.enableCalled) DisableScript(mb);
                SendDestroy(c);
                Forget(c);
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void ForTree(GameObject go, Action<GameObject> act)
        {
            act(go);
            foreach (Transform child in go.transform.children.ToArray()) ForTree(child.go, act);
        }

        static void SendDestroy(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, Magic.Of(mb.GetType()).OnDestroy);
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (!(c is MonoBehaviour mb)) return;
            StopCoroutines(co => co.owner == mb);
            invokes.RemoveAll(i => i.owner == mb);
        }
    }
}
