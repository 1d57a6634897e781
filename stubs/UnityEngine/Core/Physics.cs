// Stand-in for UnityEngine's physics (no Unity here): colliders as world AABBs, simple velocity integration, trigger/collision messages, raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2, ContinuousSpeculative = 3 }
    public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }

    public struct LayerMask
    {
        int m_Mask;
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
            names[8] = "Hand"; names[9] = "Interactable"; names[10] = "Player";
        }
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }
    }

    public struct ContactPoint
    {
        internal Vector3 m_Point, m_Normal;
        internal Collider m_This, m_Other;
        public Vector3 point { get { return m_Point; } }
    }

    public class Collision
    {
        internal Collider m_Collider;
        internal ContactPoint[] m_Contacts = new ContactPoint[0];
        internal Vector3 m_RelativeVelocity;
        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Collider == null ? null : m_Collider.attachedRigidbody; } }
        public GameObject gameObject { get { var rb = rigidbody; return rb != null ? rb.gameObject : m_Collider == null ? null : m_Collider.gameObject; } }
        public Transform transform { get { var g = gameObject; return g == null ? null : g.transform; } }
        public ContactPoint[] contacts { get { return m_Contacts; } }
    }

    /// <summary>
    /// Every shape is reduced to the axis-aligned world box around the 8 corners of its local box,
    /// so contacts, raycasts and overlaps all test those boxes. Unity tests the true shapes. A
    /// rotated box grows here: a unit cube turned 45 degrees about y spans about 1.41 in x and z.
    /// </summary>
    public class Collider : Component
    {
        bool colliderEnabled = true;
        public bool enabled { get { return colliderEnabled; } set { colliderEnabled = value; } }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parentTr)
                {
                    var rb = t.go.GetComponent(typeof(Rigidbody)) as Rigidbody;
                    if (rb != null) return rb;
                }
                return null;
            }
        }
        public Bounds bounds
        {
            get
            {
                if (!InWorld) return new Bounds(Vector3.zero, Vector3.zero);
                Vector3 min, max;
                WorldBox(out min, out max);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
        internal bool InWorld { get { return !destroyed && colliderEnabled && go != null && go.activeInHierarchy; } }

        // Local-space box (center, full size) that this collider covers.
        internal virtual void LocalBox(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = Vector3.one; }

        internal virtual void WorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 c, s;
            LocalBox(out c, out s);
            var h = s * 0.5f;
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            var t = transform;
            for (int i = 0; i < 8; i++)
            {
                var p = t.TransformPoint(new Vector3(c.x + ((i & 1) == 0 ? -h.x : h.x), c.y + ((i & 2) == 0 ? -h.y : h.y), c.z + ((i & 4) == 0 ? -h.z : h.z)));
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = Vector3.one * (2f * radius); }
        internal override void WorldBox(out Vector3 min, out Vector3 max)
        {
            var ls = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(ls.x), Math.Max(Math.Abs(ls.y), Math.Abs(ls.z)));
            var c = transform.TransformPoint(center);
            var e = new Vector3(r, r, r);
            min = c - e; max = c + e;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            float d = 2f * radius, h = Math.Max(height, d);
            s = direction == 0 ? new Vector3(h, d, d) : direction == 2 ? new Vector3(d, d, h) : new Vector3(d, h, d);
        }
    }

    public class MeshCollider : Collider
    {
        internal Vector3 planeSize = Vector3.one;
        /// <summary>
        /// No mesh is read. The box is planeSize, centred on the object, which is 1x1x1 unless
        /// CreatePrimitive set it; Unity uses the assigned mesh.
        /// </summary>
        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = Vector3.zero; s = planeSize; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        // The frame a hand last placed this body (NewtonVR's held item): the physics step leaves it where the hand put it.
        internal int heldFrame = -2;
        public bool isKinematic { get; set; }
        /// <summary>
        /// This is only stored: the step in Simulate adds no gravity, where Unity accelerates the
        /// body by Physics.gravity.
        /// </summary>
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float maxAngularVelocity { get; set; } = 7f;
        public Vector3 centerOfMass { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            velocity += Delta(force, mode, mass);
        }

        static Vector3 Delta(Vector3 f, ForceMode mode, float mass)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Impulse: return f / m;
                case ForceMode.VelocityChange: return f;
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                default: return f * (Time.fixedDeltaTime / m);
            }
        }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
    }

    public class FixedJoint : Joint { }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public const int AllLayers = ~0;
        public static bool queriesHitTriggers { get; set; } = true;
        // Seconds for a free body's speed to fall by a factor e when it has no drag: keeps thrown things from flying forever.
        public static float baseDamping = 1f;

        struct Pair { public Collider a, b; public bool trigger; }
        static Dictionary<long, Pair> contacts = new Dictionary<long, Pair>();
        static readonly HashSet<long> ignored = new HashSet<long>();

        internal static void ResetState() { contacts = new Dictionary<long, Pair>(); ignored.Clear(); queriesHitTriggers = true; }

        static long Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        internal static void Simulate(float dt)
        {
            foreach (var rb in EngineLoop.bodies.ToArray())
            {
                // A body is also skipped when heldFrame is this frame or the last one, so
                // heldFrame 100 leaves it alone on frames 100 and 101. Unity has no such rule.
                if (rb.destroyed || rb.isKinematic || !rb.go.activeInHierarchy || rb.heldFrame >= Time.frameCount - 1) continue;
                // Linear drag has baseDamping added, so even drag 0 slows a body, unlike Unity.
                // With dt 0.02 and baseDamping 1, k = 1/1.02 ≈ 0.980, so 10 m/s drops to about
                // 9.80 in one step.
                float k = 1f / (1f + (rb.drag + baseDamping) * dt);
                var v = rb.velocity * k;
                if (v.sqrMagnitude < 1e-6f) v = Vector3.zero;
                rb.velocity = v;
                var w = rb.angularVelocity * (1f / (1f + (rb.angularDrag + baseDamping) * dt));
                if (w.magnitude > rb.maxAngularVelocity) w = w.normalized * rb.maxAngularVelocity;
                if (w.sqrMagnitude < 1e-6f) w = Vector3.zero;
                rb.angularVelocity = w;
                if (v != Vector3.zero) rb.transform.position += v * dt;
                if (w != Vector3.zero) rb.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * 57.29578f, w) * rb.transform.rotation;
            }
            // Bodies move only by their velocity, and overlaps only send messages. Nothing pushes
            // bodies apart or bounces them as Unity's solver does.
            DetectContacts();
        }

        sealed class Entry { public Collider c; public Rigidbody rb; public Vector3 min, max; public int index; }

        static List<Entry> Snapshot()
        {
            var list = new List<Entry>();
            foreach (var c in EngineLoop.colliders.ToArray())
            {
                if (!c.InWorld) continue;
                var e = new Entry { c = c, rb = c.attachedRigidbody, index = list.Count };
                c.WorldBox(out e.min, out e.max);
                list.Add(e);
            }
            return list;
        }

        static bool Overlap(Entry a, Entry b)
        {
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
        }

        static void DetectContacts()
        {
            var all = Snapshot();
            var now = new Dictionary<long, Pair>();
            var fresh = new List<KeyValuePair<Pair, bool>>();
            foreach (var a in all)
            {
                if (a.rb == null) continue;
                foreach (var b in all)
                {
                    if (b == a || (b.rb != null && b.index < a.index)) continue;
                    if (b.c.go == a.c.go || (b.rb != null && b.rb == a.rb) || !Overlap(a, b)) continue;
                    bool trig = a.c.isTrigger || b.c.isTrigger;
                    if (!trig && !(Dynamic(a.rb) || Dynamic(b.rb))) continue;
                    long key = Key(a.c, b.c);
                    if (ignored.Contains(key) || now.ContainsKey(key)) continue;
                    var p = new Pair { a = a.c, b = b.c, trigger = trig };
                    now[key] = p;
                    Pair old;
                    bool stay = contacts.TryGetValue(key, out old) && old.trigger == trig;
                    fresh.Add(new KeyValuePair<Pair, bool>(p, stay));
                }
            }
            var prev = contacts;
            contacts = now;
            foreach (var kv in prev)
                if (!now.ContainsKey(kv.Key) || now[kv.Key].trigger != kv.Value.trigger)
                    Dispatch(kv.Value, kv.Value.trigger ? 2 : 5);
            foreach (var f in fresh)
                Dispatch(f.Key, (f.Key.trigger ? 0 : 3) + (f.Value ? 1 : 0));
        }

        static bool Dynamic(Rigidbody rb) { return rb != null && !rb.isKinematic; }

        static void Dispatch(Pair p, int kind)
        {
            if (kind < 3)
            {
                SendBoth(p.a, kind, p.b);
                SendBoth(p.b, kind, p.a);
            }
            else
            {
                SendBoth(p.a, kind, MakeCollision(p.a, p.b));
                SendBoth(p.b, kind, MakeCollision(p.b, p.a));
            }
        }

        static void SendBoth(Collider self, int kind, object arg)
        {
            if (self.go == null || self.go.destroyed) return;
            EngineLoop.SendPhysics(self.go, kind, arg);
            var rb = self.destroyed ? null : self.attachedRigidbody;
            if (rb != null && rb.go != self.go) EngineLoop.SendPhysics(rb.go, kind, arg);
        }

        static Collision MakeCollision(Collider self, Collider other)
        {
            // One contact is made, at the centre of the two boxes' overlap, with its normal on the
            // axis of least overlap pointing from other toward self. For example, self spanning x
            // 0..2 and other spanning x 1.5..3.5, with wider y and z overlaps, gives the normal
            // (-1,0,0). Unity reports the solver's real contacts.
            var col = new Collision { m_Collider = other };
            Vector3 point = Vector3.zero, normal = Vector3.up;
            if (!self.destroyed && !other.destroyed && self.go.activeInHierarchy && other.go.activeInHierarchy)
            {
                Vector3 amin, amax, bmin, bmax;
                self.WorldBox(out amin, out amax);
                other.WorldBox(out bmin, out bmax);
                var lo = Vector3.Max(amin, bmin);
                var hi = Vector3.Min(amax, bmax);
                point = (lo + hi) * 0.5f;
                var d = (amin + amax) * 0.5f - (bmin + bmax) * 0.5f;
                var o = hi - lo;
                if (o.x <= o.y && o.x <= o.z) normal = new Vector3(d.x >= 0 ? 1 : -1, 0, 0);
                else if (o.y <= o.z) normal = new Vector3(0, d.y >= 0 ? 1 : -1, 0);
                else normal = new Vector3(0, 0, d.z >= 0 ? 1 : -1);
            }
            col.m_Contacts = new[] { new ContactPoint { m_Point = point, m_Normal = normal, m_This = self, m_Other = other } };
            var va = self.destroyed ? null : self.attachedRigidbody;
            var vb = other.destroyed ? null : other.attachedRigidbody;
            col.m_RelativeVelocity = (vb != null ? vb.velocity : Vector3.zero) - (va != null ? va.velocity : Vector3.zero);
            return col;
        }

        // ---- queries ----
        static bool Hits(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if ((layerMask & (1 << c.go.layer)) == 0) return false;
            if (c.isTrigger && (q == QueryTriggerInteraction.Ignore || (q == QueryTriggerInteraction.UseGlobal && !queriesHitTriggers))) return false;
            return true;
        }

        internal static bool RayBox(Collider c, Vector3 o, Vector3 d, float maxDistance, ref RaycastHit hit)
        {
            Vector3 min, max;
            c.WorldBox(out min, out max);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { var x = t1; t1 = t2; t2 = x; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f || tmin > maxDistance) return false;
            var n = Vector3.zero;
            float s = (axis == 0 ? d.x : axis == 1 ? d.y : d.z) > 0 ? -1f : 1f;
            if (axis == 0) n = new Vector3(s, 0, 0); else if (axis == 1) n = new Vector3(0, s, 0); else n = new Vector3(0, 0, s);
            hit = new RaycastHit { m_Collider = c, point = o + d * tmin, normal = n, distance = tmin };
            return true;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var l = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f) return l.ToArray();
            var d = direction.normalized;
            foreach (var c in EngineLoop.colliders.ToArray())
            {
                if (!c.InWorld || !Hits(c, layerMask, queryTriggerInteraction)) continue;
                var h = default(RaycastHit);
                if (RayBox(c, origin, d, maxDistance, ref h)) l.Add(h);
            }
            // Hits come back nearest first; Unity gives RaycastAll results in no set order.
            l.Sort((x, y) => x.distance.CompareTo(y.distance));
            return l.ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var all = RaycastAll(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = all.Length > 0 ? all[0] : default(RaycastHit);
            return all.Length > 0;
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default(Quaternion),
            int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            if (orientation.x == 0 && orientation.y == 0 && orientation.z == 0 && orientation.w == 0) orientation = Quaternion.identity;
            var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            // A rotated query box is widened to the axis-aligned box around its corners, so it can
            // report colliders that Unity's oriented test would not.
            for (int i = 0; i < 8; i++)
            {
                var p = center + orientation * new Vector3((i & 1) == 0 ? -halfExtents.x : halfExtents.x,
                    (i & 2) == 0 ? -halfExtents.y : halfExtents.y, (i & 4) == 0 ? -halfExtents.z : halfExtents.z);
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            return Overlap(min, max, layerMask, queryTriggerInteraction);
        }

        static Collider[] Overlap(Vector3 min, Vector3 max, int layerMask, QueryTriggerInteraction q)
        {
            var probe = new Entry { min = min, max = max };
            var l = new List<Collider>();
            foreach (var e in Snapshot())
                if (Hits(e.c, layerMask, q) && Overlap(probe, e)) l.Add(e.c);
            return l.ToArray();
        }
    }
}
