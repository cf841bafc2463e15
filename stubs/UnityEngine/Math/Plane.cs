// Stand-in for Unity's Plane (UnityEngine): plane by unit normal and distance from the origin.
namespace UnityEngine
{
    public struct Plane
    {
        Vector3 n;
        float d;

        public Plane(Vector3 inNormal, Vector3 inPoint) { n = inNormal.normalized; d = -Vector3.Dot(n, inPoint); }

        public Vector3 normal { get { return n; } set { n = value; } }
        public float distance { get { return d; } set { d = value; } }
    }
}
