// Stand-in for Unity's physics (no physics engine here): colliders are world axis-aligned boxes; Rigidbody falls and rests;
// trigger and collision enter/exit messages for pairs with a Rigidbody; Raycast against the boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// VelocityChange is missing here, though Unity defines it; a mode value with no name here
    /// falls to the last arm of Delta, which applies the raw vector.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

    public class Rigidbody : Component
    {
        [field: NonSerialized] public Vector3 velocity { get; set; }
        [field: NonSerialized] public Vector3 angularVelocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
        /// <summary>
        /// Torque in Force and Impulse modes is divided by mass here, unlike Unity, which scales it
        /// by the body's inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity += Delta(torque, mode); }

        Vector3 Delta(Vector3 f, ForceMode mode) => mode switch
        {
            ForceMode.Force => f * (Time.fixedDeltaTime / mass),
            ForceMode.Acceleration => f * Time.fixedDeltaTime,
            ForceMode.Impulse => f / mass,
            _ => f,
        };

        internal override void Attached() { Physics.bodies.Add(this); Physics.structure++; }
    }

    public class Collider : Component
    {
        [NonSerialized] internal Vector3 min, max;
        [NonSerialized] internal Rigidbody rb;
        [NonSerialized] internal int boxAt = -1, rbAt = -1;

        public bool isTrigger { get; set; }

        internal virtual Vector3 Center => Vector3.zero;
        internal virtual Vector3 Half(Vector3 scale) => scale * 0.5f;

        // The box and the body are recomputed only when the transform moved or a body or parent changed.
        internal void Sync()
        {
            var t = transform;
            if (rbAt != Physics.structure) { rb = Physics.Body(t); rbAt = Physics.structure; }
            if (boxAt == t.stamp) return;
            boxAt = t.stamp;
            Vector3 s = t.lossyScale, c = t.TransformPoint(Center);
            var h = Half(new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            h = new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z));
            min = c - h;
            max = c + h;
        }

        internal override void Attached() => Physics.colliders.Add(this);
    }

    public class BoxCollider : Collider
    {
        Vector3 c, s = Vector3.one;
        public Vector3 center { get => c; set { c = value; boxAt = -1; } }
        public Vector3 size { get => s; set { s = value; boxAt = -1; } }
        internal override Vector3 Center => center;
        internal override Vector3 Half(Vector3 scale) => Vector3.Scale(size, scale) * 0.5f;
    }

    public class Collision
    {
        /// <summary>
        /// This Collision carries only the other collider, unlike Unity's, which also gives contact
        /// points, relative velocity and impulse.
        /// </summary>
        internal Collision(Collider other) => collider = other;
        public Collider collider { get; }
    }

    public struct Ray
    {
        Vector3 dir;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get => dir; set => dir = value.normalized; }
        public Vector3 GetPoint(float distance) => origin + dir * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        /// <summary>
        /// This is always the collider's own transform here, unlike Unity, which gives the
        /// transform of the hit collider's Rigidbody when it has one.
        /// </summary>
        public Transform transform => collider is null ? null : collider.transform;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        internal static readonly List<Rigidbody> bodies = new();
        internal static readonly List<Collider> colliders = new();
        static readonly List<Collider> live = new();
        static Dictionary<(int, int, bool), (Collider a, Collider b, bool trigger)> contacts = new();

        internal static void Clear() { bodies.Clear(); colliders.Clear(); contacts.Clear(); live.Clear(); }

        internal static int structure;

        internal static Rigidbody Body(Transform t)
        {
            for (; t is not null; t = t.par)
                foreach (var c in t.go.components) if (c is Rigidbody rb) return rb;
            return null;
        }

        static bool Live(Component c) => !c.dead && !c.go.isPrefab && c.go.activeInHierarchy;
        static bool Dynamic(Rigidbody rb) => rb is not null && !rb.isKinematic;

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            if (bodies.RemoveAll(b => b.dead) > 0) structure++;
            colliders.RemoveAll(c => c.dead);
            bool anyBody = false;
            foreach (var b in bodies)
                if (Live(b))
                {
                    anyBody = true;
                    if (b.isKinematic) continue;
                    if (b.useGravity) b.velocity += gravity * dt;
                    var t = b.transform;
                    t.position += b.velocity * dt;
                    // Spin never slows here, unlike Unity, whose default angular drag of 0.05
                    // damps it each step.
                    if (b.angularVelocity != Vector3.zero) t.rotation = Quaternion.Euler(b.angularVelocity * (Mathf.Rad2Deg * dt)) * t.rotation;
                }
            if (!anyBody) { contacts.Clear(); return; }
            live.Clear();
            foreach (var c in colliders)
                if (!c.go.isPrefab) { c.Sync(); live.Add(c); }
            var now = new Dictionary<(int, int, bool), (Collider, Collider, bool)>();
            for (int i = 0; i < live.Count; i++)
            {
                var a = live[i];
                if (a.rb is null || !Live(a)) continue;
                for (int j = 0; j < live.Count; j++)
                {
                    var b = live[j];
                    if (i == j || ReferenceEquals(a.rb, b.rb) || b.rb is not null && j < i || !Overlap(a, b, 1e-3f) || !Live(b)) continue;
                    bool trig = a.isTrigger || b.isTrigger;
                    if (!trig && Dynamic(a.rb)) Push(a, b);
                    else if (!trig && Dynamic(b.rb)) Push(b, a);
                    if (!trig && !Dynamic(a.rb) && !Dynamic(b.rb) || !Overlap(a, b, trig ? 0f : 1e-3f)) continue;
                    var key = (Math.Min(a.id, b.id), Math.Max(a.id, b.id), trig);
                    now[key] = (a, b, trig);
                    if (!contacts.ContainsKey(key)) Send(a, b, trig, "Enter");
                }
            }
            foreach (var kv in contacts)
                if (!now.ContainsKey(kv.Key) && Live(kv.Value.a) && Live(kv.Value.b)) Send(kv.Value.a, kv.Value.b, kv.Value.trigger, "Exit");
            contacts = now;
        }

        static bool Overlap(Collider a, Collider b, float e) =>
            a.min.x < b.max.x + e && b.min.x < a.max.x + e && a.min.y < b.max.y + e && b.min.y < a.max.y + e
            && a.min.z < b.max.z + e && b.min.z < a.max.z + e;

        // Moves a's body out of b along the shallowest axis (up when it came from above) and stops it along that axis.
        static void Push(Collider a, Collider b)
        {
            float ox = Depth(a.min.x, a.max.x, b.min.x, b.max.x), oy = Depth(a.min.y, a.max.y, b.min.y, b.max.y);
            float oz = Depth(a.min.z, a.max.z, b.min.z, b.max.z);
            if (ox == 0f || oy == 0f || oz == 0f) return;
            var v = a.rb.velocity;
            float ax = Math.Abs(ox), ay = Math.Abs(oy), az = Math.Abs(oz);
            Vector3 move;
            if (a.min.y - v.y * Time.fixedDeltaTime >= b.max.y - 1e-3f || ay <= ax && ay <= az)
            {
                if (a.min.y - v.y * Time.fixedDeltaTime >= b.max.y - 1e-3f) oy = b.max.y - a.min.y;
                move = new Vector3(0f, oy, 0f);
                if (v.y * oy < 0f) v.y = 0f;
            }
            else if (ax <= az) { move = new Vector3(ox, 0f, 0f); if (v.x * ox < 0f) v.x = 0f; }
            else { move = new Vector3(0f, 0f, oz); if (v.z * oz < 0f) v.z = 0f; }
            a.rb.velocity = v;
            a.rb.transform.position += move;
            a.min += move;
            a.max += move;
        }

        static float Depth(float amin, float amax, float bmin, float bmax)
        {
            float up = bmax - amin, down = amax - bmin;
            return up <= 1e-4f || down <= 1e-4f ? 0f : up < down ? up : -down;
        }

        static void Send(Collider a, Collider b, bool trig, string phase)
        {
            string msg = (trig ? "OnTrigger" : "OnCollision") + phase;
            To(a, msg, trig ? b : new Collision(b));
            To(b, msg, trig ? a : new Collision(a));
        }

        static void To(Collider c, string msg, object arg)
        {
            Deliver(c.go, msg, arg);
            if (c.rb is not null && !ReferenceEquals(c.rb.go, c.go)) Deliver(c.rb.go, msg, arg);
        }

        static void Deliver(GameObject go, string msg, object arg)
        {
            foreach (var m in go.components.ToArray()) if (m is MonoBehaviour && !m.dead) Engine.Call(m, msg, arg);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (var c in colliders)
            {
                if (c.dead || c.go.isPrefab) continue;
                c.Sync();
                float t0 = float.MinValue, t1 = float.MaxValue;
                Vector3 o = ray.origin, d = ray.direction;
                if (Slab(o.x, d.x, c.min.x, c.max.x, ref t0, ref t1) && Slab(o.y, d.y, c.min.y, c.max.y, ref t0, ref t1)
                    && Slab(o.z, d.z, c.min.z, c.max.z, ref t0, ref t1) && t0 >= 0f && t0 <= best && Live(c))
                {
                    best = t0;
                    hitInfo = new RaycastHit { collider = c, distance = t0, point = ray.GetPoint(t0) };
                }
            }
            return hitInfo.collider is not null;
        }

        static bool Slab(float o, float d, float lo, float hi, ref float t0, ref float t1)
        {
            if (Math.Abs(d) < 1e-9f) return o >= lo && o <= hi;
            float a = (lo - o) / d, b = (hi - o) / d;
            if (a > b) (a, b) = (b, a);
            t0 = Math.Max(t0, a);
            t1 = Math.Min(t1, b);
            return t0 <= t1;
        }
    }
}
