// Stand-in for Unity's Camera (UnityEngine): plain, keeps its settings; Camera.main and the
// point conversions are real (pinhole math on the camera's transform) since game logic reads them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();
        static bool hooked;
        public Camera()
        {
            if (!hooked) { hooked = true; EngineLoop.Resetting += () => all.Clear(); }
            all.Add(this);
        }

        // The first enabled camera tagged "MainCamera" on an active object.
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c == null);
                foreach (var c in all) if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        /// <summary>
        /// Fixed at 0.3 in this stub, while Unity's Camera.nearClipPlane is a public settable
        /// property.
        /// </summary>
        const float nearClipPlane = 0.3f;
        internal float Aspect => Screen.height > 0 ? Screen.width * rect.width / (Screen.height * rect.height) : 1f;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
            if (halfH == 0f) return new Vector3(0.5f, 0.5f, p.z);
            return new Vector3(0.5f + p.x / (halfH * Aspect) * 0.5f, 0.5f + p.y / halfH * 0.5f, p.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float vx = (pos.x / Mathf.Max(1, Screen.width) - rect.x) / rect.width * 2f - 1f;
            float vy = (pos.y / Mathf.Max(1, Screen.height) - rect.y) / rect.height * 2f - 1f;
            Quaternion rot = transform.rotation;
            if (orthographic)
                return new Ray(transform.position + rot * new Vector3(vx * orthographicSize * Aspect, vy * orthographicSize, nearClipPlane), rot * Vector3.forward);
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 dir = rot * new Vector3(vx * t * Aspect, vy * t, 1f).normalized;
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }
    }

    // Real: the view frustum of a camera, as game logic tests what is on screen.
    public static class GeometryUtility
    {
        // Left, right, bottom, top, near, far; normals point inside.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 pos = t.position, f = t.forward, r = t.right, u = t.up;
            // The near plane sits at a fixed 0.3 and the far plane at a fixed 1000. Unity takes
            // both from the camera's own clip plane settings.
            const float far = 1000f;
            var planes = new Plane[6];
            planes[4] = new Plane(f, pos + f * 0.3f);
            planes[5] = new Plane(-f, pos + f * far);
            if (camera.orthographic)
            {
                float hh = camera.orthographicSize, hw = hh * camera.Aspect;
                planes[0] = new Plane(r, pos - r * hw); planes[1] = new Plane(-r, pos + r * hw);
                planes[2] = new Plane(u, pos - u * hh); planes[3] = new Plane(-u, pos + u * hh);
                return planes;
            }
            float th = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad), tw = th * camera.Aspect;
            planes[0] = new Plane(Vector3.Cross(u, f - r * tw).normalized, pos);
            planes[1] = new Plane(Vector3.Cross(f + r * tw, u).normalized, pos);
            planes[2] = new Plane(Vector3.Cross(f - u * th, r).normalized, pos);
            planes[3] = new Plane(Vector3.Cross(r, f + u * th).normalized, pos);
            return planes;
        }

        // False when the box lies wholly outside one of the planes.
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var p in planes)
            {
                Vector3 n = p.normal, c = bounds.center, e = bounds.extents;
                float reach = Mathf.Abs(n.x) * e.x + Mathf.Abs(n.y) * e.y + Mathf.Abs(n.z) * e.z;
                if (Vector3.Dot(n, c) + p.distance + reach < 0f) return false;
            }
            return true;
        }
    }
}
