// Stand-in for the Unity engine (not the engine): plain axis-aligned colliders, CharacterController.Move and trigger events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class Collider : Component
    {
        bool enabledFlag = true;
        public bool isTrigger;

        public bool enabled { get => enabledFlag; set => enabledFlag = value; }
        /// <summary>World axis-aligned box around the collider.</summary>
        public Bounds bounds => GetBounds();
        internal virtual Bounds GetBounds() => new Bounds(transform.position, Vector3.zero);

        /// <summary>True for a sphere, with its world centre and radius.</summary>
        internal virtual bool Sphere(out Vector3 c, out float r) { c = Vector3.zero; r = 0f; return false; }

    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds GetBounds()
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Vector3 h = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
            Quaternion r = t.rotation;
            Vector3 ax = r * new Vector3(h.x, 0f, 0f), ay = r * new Vector3(0f, h.y, 0f), az = r * new Vector3(0f, 0f, h.z);
            Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                                    Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(t.TransformPoint(center), e * 2f);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override bool Sphere(out Vector3 c, out float r)
        {
            c = transform.TransformPoint(center);
            Vector3 s = transform.lossyScale;
            r = Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return true;
        }

        internal override Bounds GetBounds() { Sphere(out Vector3 c, out float r); return new Bounds(c, Vector3.one * (2f * r)); }
    }

    /// <summary>An upright box (radius wide, height tall) that Move slides along solid colliders.</summary>
    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>
        /// Fixed at 0.3 in this stub, whereas in Unity stepOffset is a settable CharacterController
        /// property whose default is 0.3.
        /// </summary>
        const float StepOffset = 0.3f;

        [NonSerialized] bool grounded;
        [NonSerialized] Vector3 lastVelocity;
        /// <summary>The last Move was stopped from below.</summary>
        public bool isGrounded => grounded;
        /// <summary>Displacement of the last Move divided by Time.deltaTime.</summary>
        public Vector3 velocity => lastVelocity;

        /// <summary>
        /// The controller's bounds are a box here, whereas Unity's CharacterController is a
        /// capsule, so box corners catch on edges where a Unity capsule's rounded ends would slide
        /// past.
        /// </summary>
        internal override Bounds GetBounds()
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            float r = Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
            float hh = Math.Max(Math.Abs(height * s.y) * 0.5f, r);
            return new Bounds(t.position + Vector3.Scale(center, s), new Vector3(r, hh, r) * 2f);
        }

        /// <summary>Moves along y, then x, then z, stopping at enabled solid colliders of other objects.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            CollisionFlags flags = CollisionFlags.None;
            // Rotated box colliders block as their world axis-aligned bounds, which are larger
            // than the oriented box Unity tests against.
            List<Bounds> solids = PhysicsWorld.Solids(this);
            Bounds b = GetBounds();
            Vector3 mn = b.min, mx = b.max, start = mn;
            bool hit;

            if (motion.y != 0f)
            {
                Sweep(solids, ref mn, ref mx, 1, motion.y, out hit);
                if (hit) flags |= motion.y < 0f ? CollisionFlags.Below : CollisionFlags.Above;
            }
            bool canStep = grounded || (flags & CollisionFlags.Below) != 0;
            for (int axis = 0; axis <= 2; axis += 2)
            {
                float want = motion[axis];
                if (want == 0f) continue;
                float got = Sweep(solids, ref mn, ref mx, axis, want, out hit);
                if (hit && canStep && StepUp(solids, ref mn, ref mx, axis, want - got)) hit = false;
                if (hit) flags |= CollisionFlags.Sides;
            }

            Vector3 moved = mn - start;
            transform.position += moved;
            grounded = (flags & CollisionFlags.Below) != 0;
            float dt = Time.deltaTime;
            lastVelocity = dt > 0f ? moved / dt : Vector3.zero;
            return flags;
        }

        static bool Across(int axis, Vector3 mn, Vector3 mx, Bounds s)
        {
            const float eps = 1e-4f;
            Vector3 smin = s.min, smax = s.max;
            for (int k = 0; k < 3; k++)
                if (k != axis && !(mn[k] < smax[k] - eps && mx[k] > smin[k] + eps)) return false;
            return true;
        }

        /// <summary>Moves the box along one axis up to the first solid ahead; colliders already overlapped are passed through.</summary>
        static float Sweep(List<Bounds> solids, ref Vector3 mn, ref Vector3 mx, int axis, float d, out bool hit)
        {
            hit = false;
            foreach (Bounds s in solids)
            {
                if (!Across(axis, mn, mx, s)) continue;
                if (d > 0f && s.min[axis] >= mx[axis] - 1e-3f)
                {
                    float limit = s.min[axis] - mx[axis];
                    if (limit < d) { d = Math.Max(limit, 0f); hit = true; }
                }
                else if (d < 0f && s.max[axis] <= mn[axis] + 1e-3f)
                {
                    float limit = s.max[axis] - mn[axis];
                    if (limit > d) { d = Math.Min(limit, 0f); hit = true; }
                }
            }
            mn[axis] += d;
            mx[axis] += d;
            return d;
        }

        /// <summary>Climbs a ledge up to StepOffset high, as the engine's controller does.</summary>
        static bool StepUp(List<Bounds> solids, ref Vector3 mn, ref Vector3 mx, int axis, float rest)
        {
            float lift = 0f, from = rest > 0f ? mx[axis] : mn[axis] + rest, to = rest > 0f ? mx[axis] + rest : mn[axis];
            foreach (Bounds s in solids)
                if (Across(axis, mn, mx, s) && s.min[axis] < to && s.max[axis] > from) lift = Math.Max(lift, s.max.y - mn.y);
            if (lift <= 0f || lift > StepOffset) return false;
            Vector3 umn = mn, umx = mx;
            umn.y += lift + 1e-4f;
            umx.y += lift + 1e-4f;
            foreach (Bounds s in solids)
                if (Across(-1, umn, umx, s)) return false;
            bool hit;
            if (Sweep(solids, ref umn, ref umx, axis, rest, out hit) == 0f) return false;
            mn = umn;
            mx = umx;
            return !hit;
        }
    }

    /// <summary>Trigger pairs kept between fixed steps.</summary>
    static class PhysicsWorld
    {
        internal static Dictionary<long, KeyValuePair<Collider, Collider>> pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        struct Entry
        {
            public Collider c;
            public Vector3 min, max;
        }

        static bool Live(Collider c) { return !c.destroyed && c.enabled && c.go.activeInHierarchy; }

        /// <summary>Boxes of the enabled solid colliders outside the controller's own object and children.</summary>
        internal static List<Bounds> Solids(CharacterController self)
        {
            List<Bounds> list = new List<Bounds>();
            Transform own = self.transform;
            foreach (Collider c in EngineLoop.colliders)
                if (c != self && !c.isTrigger && Live(c) && !c.transform.IsChildOf(own)) list.Add(c.GetBounds());
            return list;
        }

        /// <summary>Sort and sweep on x; new overlaps send OnTriggerEnter, ended ones OnTriggerExit, to both objects' scripts.
        /// As in Unity, a pair whose collider was disabled, deactivated or destroyed is dropped without OnTriggerExit.</summary>
        internal static void TriggerPass()
        {
            List<Entry> entries = new List<Entry>();
            foreach (Collider c in EngineLoop.colliders.ToArray())
            {
                if (!Live(c)) continue;
                Bounds b = c.GetBounds();
                entries.Add(new Entry { c = c, min = b.min, max = b.max });
            }
            entries.Sort((p, q) => p.min.x.CompareTo(q.min.x));

            Dictionary<long, KeyValuePair<Collider, Collider>> now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
            List<Entry> open = new List<Entry>();
            foreach (Entry e in entries)
            {
                int kept = 0;
                for (int i = 0; i < open.Count; i++)
                    if (open[i].max.x > e.min.x) open[kept++] = open[i];
                open.RemoveRange(kept, open.Count - kept);
                foreach (Entry o in open)
                {
                    // Unlike Unity, which sends trigger messages only when one of the two objects
                    // has a Rigidbody or a CharacterController, this stub pairs any two live
                    // colliders on different objects when either one is a trigger.
                    if (!(o.c.isTrigger || e.c.isTrigger) || o.c.go == e.c.go) continue;
                    if (!(o.min.y < e.max.y && o.max.y > e.min.y && o.min.z < e.max.z && o.max.z > e.min.z)) continue;
                    if (!Touch(o, e)) continue;
                    Collider a = o.c.id < e.c.id ? o.c : e.c, b = o.c.id < e.c.id ? e.c : o.c;
                    now[((long)a.id << 32) | (uint)b.id] = new KeyValuePair<Collider, Collider>(a, b);
                }
                open.Add(e);
            }

            List<KeyValuePair<Collider, Collider>> exits = new List<KeyValuePair<Collider, Collider>>();
            List<KeyValuePair<Collider, Collider>> enters = new List<KeyValuePair<Collider, Collider>>();
            foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> p in pairs)
                if (!now.ContainsKey(p.Key) && Live(p.Value.Key) && Live(p.Value.Value)) exits.Add(p.Value);
            foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> p in now)
                if (!pairs.ContainsKey(p.Key)) enters.Add(p.Value);
            pairs = now;

            // No OnTriggerStay is sent here, unlike Unity, which sends it on every physics step
            // while a trigger pair keeps overlapping.
            foreach (KeyValuePair<Collider, Collider> p in exits)
            {
                EngineLoop.SendTrigger(p.Key.go, false, p.Value);
                EngineLoop.SendTrigger(p.Value.go, false, p.Key);
            }
            foreach (KeyValuePair<Collider, Collider> p in enters)
            {
                EngineLoop.SendTrigger(p.Key.go, true, p.Value);
                EngineLoop.SendTrigger(p.Value.go, true, p.Key);
            }
        }

        /// <summary>Exact test when a sphere takes part; boxes already overlap.</summary>
        static bool Touch(Entry a, Entry b)
        {
            Vector3 ca, cb;
            float ra, rb;
            bool sa = a.c.Sphere(out ca, out ra), sb = b.c.Sphere(out cb, out rb);
            if (sa && sb) return (ca - cb).sqrMagnitude < (ra + rb) * (ra + rb);
            if (sa) return BoxDistance(ca, b.min, b.max) < ra * ra;
            if (sb) return BoxDistance(cb, a.min, a.max) < rb * rb;
            // Two boxes count as touching when their world axis-aligned bounds overlap, so rotated
            // boxes can trigger where Unity, which tests the oriented shapes, would not.
            return true;
        }

        static float BoxDistance(Vector3 p, Vector3 min, Vector3 max)
        {
            float d = 0f;
            for (int k = 0; k < 3; k++)
            {
                float v = p[k] < min[k] ? min[k] - p[k] : p[k] > max[k] ? p[k] - max[k] : 0f;
                d += v * v;
            }
            return d;
        }
    }
}
