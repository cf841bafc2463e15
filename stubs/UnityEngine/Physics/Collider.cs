// Stand-in for Unity's colliders and physic materials (UnityEngine): Collider, BoxCollider,
// SphereCollider, CapsuleCollider, MeshCollider, PhysicMaterial. Real shapes for trigger and
// contact detection (see PhysicsWorld); materials are plain values.
namespace UnityEngine
{
    public enum PhysicMaterialCombine { Average = 0, Minimum = 2, Multiply = 1, Maximum = 3 }

    public class PhysicMaterial : Object
    {
        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
        public float bounciness { get; set; }
        public PhysicMaterialCombine frictionCombine { get; set; }
        public PhysicMaterialCombine bounceCombine { get; set; }
    }

    public class Collider : Component
    {
        internal readonly int serial;
        PhysicMaterial shared;
        [System.NonSerialized] PhysicMaterial own;
        public Collider() { serial = PhysicsWorld.Add(this); }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public PhysicMaterial sharedMaterial { get => shared; set { shared = value; own = null; } }
        // Like Unity, reading material gives this collider its own copy of the shared one.
        public PhysicMaterial material
        {
            get
            {
                if (own == null)
                {
                    var s = shared;
                    own = new PhysicMaterial { name = (s != null ? s.name : "Default") + " (Instance)" };
                    if (s != null)
                    {
                        own.dynamicFriction = s.dynamicFriction; own.staticFriction = s.staticFriction; own.bounciness = s.bounciness;
                        own.frictionCombine = s.frictionCombine; own.bounceCombine = s.bounceCombine;
                    }
                    shared = own;
                }
                return own;
            }
            set { shared = own = value; }
        }

        // The world shape: an oriented box (half extents) or a sphere (radius); false if none.
        internal virtual bool Shape(out Vector3 center, out Quaternion rotation, out Vector3 half, out float radius)
        {
            center = transform.position; rotation = transform.rotation; half = Vector3.zero; radius = -1f;
            return false;
        }
        internal bool Box(Vector3 localCenter, Vector3 localSize, out Vector3 center, out Quaternion rotation, out Vector3 half, out float radius)
        {
            Vector3 s = transform.lossyScale;
            center = transform.TransformPoint(localCenter); rotation = transform.rotation; radius = -1f;
            half = new Vector3(Mathf.Abs(localSize.x * s.x), Mathf.Abs(localSize.y * s.y), Mathf.Abs(localSize.z * s.z)) * 0.5f;
            return true;
        }

        // The world axis-aligned box around the shape.
        public Bounds bounds
        {
            get
            {
                if (!Shape(out Vector3 c, out Quaternion r, out Vector3 h, out float rad)) return new Bounds(c, Vector3.zero);
                if (rad >= 0f) return new Bounds(c, Vector3.one * (2f * rad));
                Vector3 ax = r * new Vector3(h.x, 0, 0), ay = r * new Vector3(0, h.y, 0), az = r * new Vector3(0, 0, h.z);
                Vector3 e = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
                return new Bounds(c, e * 2f);
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override bool Shape(out Vector3 c, out Quaternion r, out Vector3 h, out float rad) => Box(center, size, out c, out r, out h, out rad);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override bool Shape(out Vector3 c, out Quaternion r, out Vector3 h, out float rad)
        {
            Vector3 s = transform.lossyScale;
            c = transform.TransformPoint(center); r = transform.rotation; h = Vector3.zero;
            rad = Mathf.Abs(radius) * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return true;
        }
    }

    // The capsule is tested as the box around it.
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override bool Shape(out Vector3 c, out Quaternion r, out Vector3 h, out float rad)
        {
            float d = 2f * radius, len = Mathf.Max(height, d);
            Vector3 size = direction == 0 ? new Vector3(len, d, d) : direction == 2 ? new Vector3(d, d, len) : new Vector3(d, len, d);
            return Box(center, size, out c, out r, out h, out rad);
        }
    }

    // The mesh is tested as the box around its vertices.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool inflateMesh { get; set; }
        internal override bool Shape(out Vector3 c, out Quaternion r, out Vector3 h, out float rad)
        {
            if (sharedMesh == null || sharedMesh.vertices.Length == 0) return base.Shape(out c, out r, out h, out rad);
            // Every shape query recalculates the shared mesh's bounds, which rewrites that mesh's
            // own bounds. Unity's MeshCollider reads its mesh without changing it.
            sharedMesh.RecalculateBounds();
            return Box(sharedMesh.bounds.center, sharedMesh.bounds.size, out c, out r, out h, out rad);
        }
    }
}
