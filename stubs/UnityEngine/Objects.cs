// Stand-in for the Unity engine (not the engine): Object, GameObject, Component, Behaviour, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal readonly int id = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value ?? ""; }

        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => id;

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        /// <summary>Destroyed at the end of the frame (at once when called outside a frame).</summary>
        public static void Destroy(Object obj, float t = 0f) => EngineLoop.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child marks its whole root tree here. Unity accepts only root GameObjects, or
            // components on them, and logs a warning otherwise.
            if ((object)go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        /// <summary>Components on active objects only, as in Unity.</summary>
        public static T FindObjectOfType<T>() where T : Object { T[] all = FindObjectsOfType<T>(); return all.Length > 0 ? all[0] : null; }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            // Only components are gathered, so FindObjectsOfType<GameObject>() returns an empty
            // array in this stub. In Unity it returns the active GameObjects.
            foreach (GameObject go in EngineLoop.objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T && !c.destroyed) found.Add((T)(Object)c);
            return found.ToArray();
        }

        public static Object Instantiate(Object original) => Cloner.Clone(original);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool dontDestroy;
        readonly Transform ownTransform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform();
            ownTransform.go = this;
            components.Add(ownTransform);
            EngineLoop.objects.Add(this);
        }

        public Transform transform => ownTransform;
        public GameObject gameObject => this;
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => !destroyed && activeFlag && (ownTransform.parentTransform is null || ownTransform.parentTransform.go.activeInHierarchy);

        /// <summary>OnEnable/OnDisable reach every script whose activeInHierarchy changes; the first activation runs Awake.</summary>
        public void SetActive(bool value)
        {
            if (activeFlag == value || destroyed) return;
            bool before = activeInHierarchy;
            activeFlag = value;
            if (before != activeInHierarchy) EngineLoop.SetHierarchyActive(this, !before);
        }

        public bool CompareTag(string t) => tag == t;

        /// <summary>An active object by name (or "name/child/path").</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in EngineLoop.objects)
            {
                if (go.name != parts[0] || !go.activeInHierarchy) continue;
                Transform t = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: cannot add a component of type " + type);
                return null;
            }
            Component c = Attach(type);
            if (activeInHierarchy) EngineLoop.ActivateComponent(c);
            return c;
        }

        /// <summary>Adds a component without running any of its callbacks.</summary>
        internal Component Attach(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            EngineLoop.Register(c);
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in components) if (c is T && !c.destroyed) return (T)(object)c; return default(T); }
        public T[] GetComponents<T>() { List<T> found = new List<T>(); foreach (Component c in components) if (c is T && !c.destroyed) found.Add((T)(object)c); return found.ToArray(); }

        /// <summary>Depth first, self included; inactive objects only with includeInactive.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(GetComponents<T>());
            foreach (Transform child in ownTransform.children) child.go.Collect(found, includeInactive);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go is null ? base.name : go.name; set { if (go is null) base.name = value; else go.name = value; } }
        public bool CompareTag(string t) => go.CompareTag(t);

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        /// <summary>Called when the object becomes active or inactive in the hierarchy.</summary>
        internal virtual void OnActivation(bool on) { }
        /// <summary>Called on a clone after its fields were copied.</summary>
        internal virtual void AfterClone(Dictionary<Object, Object> map) { }
    }

    public class Behaviour : Component { }

    /// <summary>Instantiate: copies a GameObject tree the way Unity serializes it.</summary>
    static class Cloner
    {
        static readonly Assembly coreLib = typeof(object).Assembly;
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Clone(Object original)
        {
            if ((object)original == null || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            // This stub throws for any Object that is neither a GameObject nor a component.
            // Unity's Instantiate can also clone assets such as materials.
            if (srcRoot is null) throw new ArgumentException("Instantiate: only GameObjects and their components can be cloned here.");

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(srcRoot, map);
            root.name = srcRoot.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                Component src = pair.Key as Component;
                if (src is null || src is Transform) continue;
                CopyComponent(src, (Component)pair.Value, map);
            }
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Value is Component && !(pair.Value is Transform)) ((Component)pair.Value).AfterClone(map);

            root.transform.position = srcRoot.transform.position;
            root.transform.rotation = srcRoot.transform.rotation;
            if (root.activeInHierarchy) EngineLoop.SetHierarchyActive(root, true);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name);
            dst.activeFlag = src.activeFlag;
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            Transform st = src.transform, dt = dst.transform;
            dt.SetLocal(st.localPosition, st.localRotation, st.localScale);
            map[st] = dt;
            foreach (Component c in src.components)
                if (!(c is Transform) && !c.destroyed) map[c] = dst.Attach(c.GetType());
            foreach (Transform child in st.children)
            {
                GameObject cc = CloneTree(child.go, map);
                cc.transform.parentTransform = dt;
                dt.children.Add(cc.transform);
            }
            return dst;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool script = src is MonoBehaviour;
            Type stop = script ? typeof(MonoBehaviour) : typeof(Component);
            CopyFields(src, dst, src.GetType(), stop, !script, map, 0);
        }

        /// <summary>Scripts: public and [SerializeField] fields of serializable types. Engine parts: every field not [NonSerialized].</summary>
        internal static void CopyFields(object src, object dst, Type type, Type stop, bool all, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || (f.IsInitOnly && !all)) continue;
                    if (!all && !((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            Object o = value as Object;
            if ((object)o != null)
            {
                Object mapped;
                return map != null && map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type vt = value.GetType();
            if (vt.IsValueType || value is string) return value;
            Array arr = value as Array;
            if (arr != null)
            {
                Array copy = Array.CreateInstance(vt.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth), i);
                return copy;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map, depth));
                return copy;
            }
            if (depth < 8 && SerializableClass(vt))
            {
                object copy = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(vt, true) : RuntimeHelpers.GetUninitializedObject(vt);
                CopyFields(value, copy, vt, typeof(object), false, map, depth + 1);
                return copy;
            }
            return value;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Assembly == engine || (t.Assembly != coreLib && t.IsDefined(typeof(SerializableAttribute), false));
            return SerializableClass(t);
        }

        static bool Element(Type t)
        {
            return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && Serializable(t);
        }

        static bool SerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.Assembly != coreLib && !typeof(Delegate).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false);
        }
    }
}
