// Stand-in for Unity's Ray (UnityEngine): origin and normalized direction.
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 o, d;

        public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }

        public Vector3 direction { get { return d; } }
        public override string ToString() { return "Origin: " + o + ", Dir: " + d; }
    }
}
