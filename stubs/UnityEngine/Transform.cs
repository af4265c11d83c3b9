// Stand-in for the Unity engine (not the engine): Transform, with world <-> local through the whole parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal Transform() { }

        internal void SetLocal(Vector3 p, Quaternion r, Vector3 s) { localPos = p; localRot = r; localScl = s; }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = Quaternion.Normalized(value); }
        public Vector3 localScale { get => localScl; set => localScl = value; }

        public Vector3 position
        {
            get => parentTransform is null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPos = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? localRot : parentTransform.rotation * localRot;
            set => localRot = Quaternion.Normalized(parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * Quaternion.Normalized(value));
        }

        public Vector3 lossyScale => parentTransform is null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl);

        /// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public Transform root => parentTransform is null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (!p) p = null;   // a destroyed parent counts as none
            if ((object)p == (object)parentTransform) return;
            if (p is object && p.IsChildOf(this))
            {
                Debug.LogError("SetParent: a transform cannot become a child of itself or of its children.");
                return;
            }
            bool wasActive = go.activeInHierarchy;
            bool oldRootKept = root.go.dontDestroy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if (parentTransform is object) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p is object) p.children.Add(this);
            else go.dontDestroy = oldRootKept;
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                if (p is object)
                {
                    Vector3 ps = p.lossyScale;
                    localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
                }
                else localScl = ws;
            }
            bool nowActive = go.activeInHierarchy;
            if (wasActive != nowActive) EngineLoop.SetHierarchyActive(go, nowActive);
        }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t is object; t = t.parentTransform)
                if ((object)t == (object)p) return true;
            return false;
        }

        /// <summary>A direct child by name, or a path such as "a/b".</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        /// <summary>
        /// Only the local-space form is given; Unity also has overloads that take a Space or a
        /// relative Transform.
        /// </summary>
        public void Translate(Vector3 translation) => position += rotation * translation;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPos + localRot * Vector3.Scale(localScl, p);
            return parentTransform is null ? v : parentTransform.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = parentTransform is null ? p : parentTransform.InverseTransformPoint(p);
            v = Quaternion.Inverse(localRot) * (v - localPos);
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}
