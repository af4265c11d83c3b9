// Stand-in for the Unity engine (not the engine): Animator with timed states, StateMachineBehaviour, Animation, ParticleSystem.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal int shortHash;

        public int shortNameHash => shortHash;
    }

    /// <summary>
    /// States are added by the scene (stand-in only: AddState/AddTrigger/AddBehaviour). The first
    /// state added is the default one. Play and SetTrigger take effect at the animator's next
    /// update (after Update, before LateUpdate), where OnStateExit/OnStateEnter reach every behaviour.
    /// </summary>
    public class Animator : Behaviour
    {
        internal sealed class State { public string name; public int hash; public float length; public string next; }
        internal sealed class Trigger { public int hash; public string state; }

        public float speed = 1f;
        public bool applyRootMotion;
        List<State> states = new List<State>();
        List<Trigger> triggerStates = new List<Trigger>();
        List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        [NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] List<int> setTriggers = new List<int>();
        [NonSerialized] State current, pending;
        [NonSerialized] float stateTime, pendingTime;

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        // ---- stand-in only: building the state machine ----

        /// <summary>After length seconds of animator time the state goes to next (length 0 or no next: it stays).</summary>
        public void AddState(string name, float length, string next)
        {
            states.Add(new State { name = name, hash = StringToHash(name), length = length, next = next });
        }

        public void AddBehaviour(StateMachineBehaviour b) => behaviours.Add(b);

        /// <summary>SetTrigger(trigger) enters the state from any state.</summary>
        public void AddTrigger(string trigger, string state) => triggerStates.Add(new Trigger { hash = StringToHash(trigger), state = state });

        // ---- parameters (bools are kept; only triggers move between states) ----

        public void SetTrigger(string name) { int id = StringToHash(name); if (!setTriggers.Contains(id)) setTriggers.Add(id); }
        public void SetBool(string name, bool value) => parameters[name] = value;

        /// <summary>Enters the state at the next update; the current state is not restarted unless normalizedTime is given.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            State s = states.Find(x => x.name == stateName);
            bool restart = !float.IsNegativeInfinity(normalizedTime);
            if (s == null) Debug.LogWarning("Animator.GotoState: State could not be found");
            else if (!restart && s == current) pending = null;
            else { pending = s; pendingTime = restart ? normalizedTime * s.length : 0f; }
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            List<T> found = new List<T>();
            foreach (StateMachineBehaviour b in behaviours) if (b is T) found.Add((T)b);
            return found.ToArray();
        }

        AnimatorStateInfo Info(State s) =>
            s == null ? new AnimatorStateInfo() : new AnimatorStateInfo { shortHash = s.hash };

        /// <summary>One animator update: pending Play or trigger, then time (times speed), then timed moves to the next state.</summary>
        internal void Tick(float dt)
        {
            if (current == null && pending == null && states.Count > 0) Switch(states[0], 0f);
            if (pending != null)
            {
                State p = pending;
                pending = null;
                Switch(p, pendingTime);
            }
            foreach (int id in setTriggers.ToArray())
            {
                Trigger t = triggerStates.Find(x => x.hash == id);
                State target = t == null ? null : states.Find(x => x.name == t.state);
                if (target == null) continue;
                setTriggers.Remove(id);
                Switch(target, 0f);
                break;
            }
            if (current == null) return;
            stateTime += dt * speed;
            Send(2, current);
            for (int guard = 0; guard < 16 && current != null && current.length > 0f && stateTime >= current.length && !string.IsNullOrEmpty(current.next); guard++)
            {
                State next = states.Find(x => x.name == current.next);
                if (next == null) break;
                float rest = stateTime - current.length;
                Switch(next, rest);
            }
        }

        void Switch(State to, float startTime)
        {
            if (current != null) Send(1, current);
            current = to;
            stateTime = startTime;
            Send(0, current);
        }

        void Send(int what, State s)
        {
            AnimatorStateInfo info = Info(s);
            foreach (StateMachineBehaviour b in behaviours.ToArray())
            {
                try
                {
                    if (what == 0) b.OnStateEnter(this, info, 0);
                    else if (what == 1) b.OnStateExit(this, info, 0);
                    else b.OnStateUpdate(this, info, 0);
                }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>Like the engine, an animator whose object is active again starts over from its default state.</summary>
        internal override void OnActivation(bool on) { if (on) Rebind(); }
        void Rebind() { current = pending = null; stateTime = 0f; setTriggers.Clear(); parameters.Clear(); }

        /// <summary>Each animator gets its own copies of the behaviours, as in Unity.</summary>
        internal override void AfterClone(Dictionary<Object, Object> map)
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                StateMachineBehaviour src = behaviours[i];
                StateMachineBehaviour copy = (StateMachineBehaviour)Activator.CreateInstance(src.GetType(), true);
                Cloner.CopyFields(src, copy, src.GetType(), typeof(StateMachineBehaviour), false, map, 0);
                copy.name = src.name;
                behaviours[i] = copy;
            }
        }
    }

    /// <summary>Legacy animation: Play shows nothing here.</summary>
    public class Animation : Behaviour
    {
        public bool Play(string animation) => true;
    }

    /// <summary>Play and Stop show nothing here; duration is a plain field the scene may set.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;

        public void Play() { }
        public void Stop() { }
    }
}
