// Stand-in for Unity's physics scene (UnityEngine), with Collision and ContactPoint. After each
// fixed step's FixedUpdates it moves the rigidbodies, then finds overlapping collider pairs and sends
// OnTriggerEnter/Stay/Exit(Collider) and OnCollisionEnter/Stay/Exit(Collision) by Unity's rules.
// A moving sphere is kept out of static boxes (the only solid response).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public struct ContactPoint
    {
        /// <summary>
        /// Only thisCollider is set in this stub. Unity's ContactPoint also gives point, normal,
        /// otherCollider and separation.
        /// </summary>
        public Collider thisCollider { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        internal Rigidbody rigidbody;
        /// <summary>
        /// Unity's Collision also reports relativeVelocity and impulse, which this stub does not
        /// have.
        /// </summary>
        public ContactPoint[] contacts { get; internal set; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
    }

    static class PhysicsWorld
    {
        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly List<Collider> colliders = new List<Collider>();
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();   // value: is a trigger pair
        static int serials;
        static bool hooked;

        static void Hook()
        {
            if (hooked) return;
            hooked = true;
            EngineLoop.FixedStepEnd += Step;
            EngineLoop.Resetting += () => { bodies.Clear(); colliders.Clear(); touching.Clear(); Physics.gravity = new Vector3(0f, -9.81f, 0f); Physics.IgnorePair = null; };
        }
        internal static void Add(Rigidbody b) { Hook(); bodies.Add(b); }
        internal static int Add(Collider c) { Hook(); colliders.Add(c); return ++serials; }

        struct Shape
        {
            public Collider col; public Rigidbody rb; public Vector3 c, h; public Quaternion r; public float rad, reach;
        }

        static void Step()
        {
            float dt = Time.fixedDeltaTime;
            bodies.RemoveAll(b => b == null);
            foreach (var b in bodies.ToArray())
                if (b != null && b.gameObject.activeInHierarchy) b.Integrate(dt);

            colliders.RemoveAll(c => c == null);
            var shapes = new List<Shape>();
            foreach (var col in colliders)
            {
                if (!col.enabled || !col.gameObject.activeInHierarchy) continue;
                if (!col.Shape(out Vector3 c, out Quaternion r, out Vector3 h, out float rad)) continue;
                shapes.Add(new Shape { col = col, rb = col.attachedRigidbody, c = c, r = r, h = h, rad = rad, reach = rad >= 0f ? rad : h.magnitude });
            }
            var now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < shapes.Count; i++)
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Shape a = shapes[i], b = shapes[j];
                    if (a.rb != null && a.rb == b.rb) continue;
                    bool trigger = a.col.isTrigger || b.col.isTrigger;
                    if (trigger ? a.rb == null && b.rb == null : !Dynamic(a.rb) && !Dynamic(b.rb)) continue;
                    // A solid contact lasts while the shapes stay within the contact offset (Unity's default
                    // 0.01), so a resting body pushed out to just touching keeps one continuous contact.
                    var key = a.col.serial < b.col.serial ? (a.col, b.col) : (b.col, a.col);
                    float slack = !trigger && touching.ContainsKey(key) ? 0.01f : 0f;
                    if ((a.c - b.c).sqrMagnitude > (a.reach + b.reach + slack) * (a.reach + b.reach + slack) || !Overlap(a, b, slack)) continue;
                    if (Physics.IgnorePair != null && Physics.IgnorePair(a.col, b.col)) continue;
                    now[key] = trigger;
                    if (!trigger) { if (a.rad >= 0f && Dynamic(a.rb) && b.rb == null && b.rad < 0f) Solid(a, b); else if (b.rad >= 0f && Dynamic(b.rb) && a.rb == null && a.rad < 0f) Solid(b, a); }
                }

            var old = touching;
            touching = now;
            foreach (var kv in old)
                if (!now.TryGetValue(kv.Key, out bool t) || t != kv.Value) Send(kv.Key, kv.Value, "Exit");
            foreach (var kv in now)
                Send(kv.Key, kv.Value, old.TryGetValue(kv.Key, out bool t) && t == kv.Value ? "Stay" : "Enter");
        }

        static bool Dynamic(Rigidbody rb) => rb != null && !rb.isKinematic;

        // Solid response of a moving sphere against a static box (a ball on the ground or a post):
        // pushed out along the shortest way, the velocity into the box reflected by the bounciness.
        static void Solid(Shape s, Shape box)
        {
            Vector3 p = Quaternion.Inverse(box.r) * (s.c - box.c), n;
            Vector3 q = new Vector3(Mathf.Clamp(p.x, -box.h.x, box.h.x), Mathf.Clamp(p.y, -box.h.y, box.h.y), Mathf.Clamp(p.z, -box.h.z, box.h.z));
            float depth;
            if ((p - q).sqrMagnitude > 1e-8f) { n = (p - q).normalized; depth = s.rad - (p - q).magnitude; if (depth < 0f) return; }
            else
            {
                Vector3 gap = new Vector3(box.h.x - Mathf.Abs(p.x), box.h.y - Mathf.Abs(p.y), box.h.z - Mathf.Abs(p.z));
                n = gap.x < gap.y && gap.x < gap.z ? new Vector3(Mathf.Sign(p.x), 0, 0) : gap.y <= gap.z ? new Vector3(0, Mathf.Sign(p.y), 0) : new Vector3(0, 0, Mathf.Sign(p.z));
                depth = s.rad + Vector3.Dot(gap, new Vector3(Mathf.Abs(n.x), Mathf.Abs(n.y), Mathf.Abs(n.z)));
            }
            n = box.r * n;
            s.rb.transform.position += n * depth;
            float into = Vector3.Dot(s.rb.velocity, n);
            // The two bouncinesses are always averaged, whatever bounceCombine says, and friction
            // is not applied; Unity honours the combine modes and friction. Reading material here
            // also gives each collider its own material instance, which Unity's solver does not
            // do.
            if (into < 0f) s.rb.velocity -= (1f + (s.col.material.bounciness + box.col.material.bounciness) * 0.5f) * into * n;
        }

        static bool Overlap(Shape a, Shape b, float slack)
        {
            if (a.rad >= 0f && b.rad >= 0f) return (a.c - b.c).sqrMagnitude <= (a.rad + b.rad + slack) * (a.rad + b.rad + slack);
            if (a.rad >= 0f) return SphereBox(a, b, slack);
            if (b.rad >= 0f) return SphereBox(b, a, slack);
            // Separating axis test of two oriented boxes.
            Vector3[] ax = { a.r * Vector3.right, a.r * Vector3.up, a.r * Vector3.forward };
            Vector3[] bx = { b.r * Vector3.right, b.r * Vector3.up, b.r * Vector3.forward };
            var axes = new List<Vector3>(ax);
            axes.AddRange(bx);
            foreach (var u in ax) foreach (var v in bx) { var n = Vector3.Cross(u, v); if (n.sqrMagnitude > 1e-8f) axes.Add(n); }
            Vector3 d = b.c - a.c;
            foreach (var n in axes)
            {
                float ra = Mathf.Abs(a.h.x * Vector3.Dot(ax[0], n)) + Mathf.Abs(a.h.y * Vector3.Dot(ax[1], n)) + Mathf.Abs(a.h.z * Vector3.Dot(ax[2], n));
                float rb = Mathf.Abs(b.h.x * Vector3.Dot(bx[0], n)) + Mathf.Abs(b.h.y * Vector3.Dot(bx[1], n)) + Mathf.Abs(b.h.z * Vector3.Dot(bx[2], n));
                if (Mathf.Abs(Vector3.Dot(d, n)) > ra + rb + slack * n.magnitude) return false;
            }
            return true;
        }

        static bool SphereBox(Shape s, Shape box, float slack)
        {
            Vector3 p = Quaternion.Inverse(box.r) * (s.c - box.c);
            Vector3 q = new Vector3(Mathf.Clamp(p.x, -box.h.x, box.h.x), Mathf.Clamp(p.y, -box.h.y, box.h.y), Mathf.Clamp(p.z, -box.h.z, box.h.z));
            return (p - q).sqrMagnitude <= (s.rad + slack) * (s.rad + slack);
        }

        static void Send((Collider, Collider) pair, bool trigger, string phase)
        {
            var (a, b) = pair;
            if (trigger)
            {
                Notify(a, "OnTrigger" + phase, b);
                Notify(b, "OnTrigger" + phase, a);
                return;
            }
            Notify(a, "OnCollision" + phase, Contact(a, b));
            Notify(b, "OnCollision" + phase, Contact(b, a));
        }

        static Collision Contact(Collider self, Collider other)
        {
            if (self == null || other == null) return null;
            // Each collision carries exactly one contact, with no position. Unity reports one
            // contact per touching point, with its location.
            return new Collision { collider = other, rigidbody = other.attachedRigidbody, contacts = new[] { new ContactPoint { thisCollider = self } } };
        }

        // The message goes to the collider's object and, if different, to its rigidbody's object.
        static void Notify(Collider self, string message, object arg)
        {
            if (self == null || arg == null) return;
            GameObject go = self.gameObject, body = self.attachedRigidbody != null ? self.attachedRigidbody.gameObject : null;
            Deliver(go, message, arg);
            if (body != null && body != go) Deliver(body, message, arg);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Like Unity, also to disabled scripts; the method may take the argument or nothing.
        static void Deliver(GameObject go, string message, object arg)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (var mb in go.GetComponents<MonoBehaviour>())
            {
                var key = (mb.GetType(), message);
                if (!methods.TryGetValue(key, out MethodInfo m))
                {
                    m = MonoBehaviour.FindMethod(key.Item1, message, 1);
                    if (m != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) m = null;
                    methods[key] = m = m ?? MonoBehaviour.FindMethod(key.Item1, message, 0);
                }
                if (m != null && mb) mb.Call(m, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
        }
    }
}
