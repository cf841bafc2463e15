// Stand-in for Unity's Bounds (UnityEngine): axis-aligned box by center and size.
namespace UnityEngine
{
    public struct Bounds
    {
        Vector3 c, e;

        public Bounds(Vector3 center, Vector3 size) { c = center; e = size * 0.5f; }

        public Vector3 center { get { return c; } set { c = value; } }
        public Vector3 size { get { return e * 2f; } set { e = value * 0.5f; } }
        public Vector3 extents { get { return e; } set { e = value; } }
        /// <summary>
        /// Unity's min, Contains and Encapsulate are absent.
        /// </summary>
        public Vector3 max { get { return c + e; } }

        public override string ToString() { return "Center: " + c + ", Extents: " + e; }
    }
}
