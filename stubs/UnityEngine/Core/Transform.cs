// Stand-in for Unity's Transform and RectTransform (UnityEngine): hierarchy and world/local pose.
// RectTransform keeps its layout values (plain): there is no canvas layout.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentRaw;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionRaw, localScaleRaw = Vector3.one;
        internal Quaternion localRotationRaw = Quaternion.identity;

        internal Transform() { }

        // Moves hierarchy and pose over to a RectTransform added to the same GameObject.
        internal void ReplaceWith(Transform t)
        {
            t.localPositionRaw = localPositionRaw; t.localRotationRaw = localRotationRaw; t.localScaleRaw = localScaleRaw;
            t.parentRaw = parentRaw;
            if (parentRaw != null) parentRaw.children[parentRaw.children.IndexOf(this)] = t;
            foreach (var c in children) { c.parentRaw = t; t.children.Add(c); }
            children.Clear();
            destroyed = true;
        }

        public Vector3 localPosition { get => localPositionRaw; set => localPositionRaw = value; }
        public Quaternion localRotation { get => localRotationRaw; set => localRotationRaw = value; }
        public Vector3 localScale { get => localScaleRaw; set => localScaleRaw = value; }

        public Vector3 position
        {
            get => parentRaw == null ? localPositionRaw : parentRaw.TransformPoint(localPositionRaw);
            set => localPosition = parentRaw == null ? value : parentRaw.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentRaw == null ? localRotationRaw : parentRaw.rotation * localRotationRaw;
            set => localRotation = parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentRaw == null ? localScaleRaw : Vector3.Scale(parentRaw.lossyScale, localScaleRaw);
        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.rotation = rotation; this.position = position; }

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = localPositionRaw + localRotationRaw * Vector3.Scale(localScaleRaw, p);
            return parentRaw == null ? v : parentRaw.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = parentRaw == null ? p : parentRaw.InverseTransformPoint(p);
            v = Quaternion.Inverse(localRotationRaw) * (v - localPositionRaw);
            return new Vector3(Div(v.x, localScaleRaw.x), Div(v.y, localScaleRaw.y), Div(v.z, localScaleRaw.z));
        }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.World ? translation : rotation * translation;
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRotationRaw * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        // ---- hierarchy ----
        public Transform parent { get => parentRaw; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentRaw != null) t = t.parentRaw; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// A root always reports 0 here, where Unity gives its place among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() => parentRaw == null ? 0 : parentRaw.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // Roots are left where they are, whereas Unity reorders them among the scene's root
            // objects.
            if (parentRaw == null) return;
            var list = parentRaw.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        internal bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentRaw) if (t == p) return true; return false; }
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentRaw || (object)p == this) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot make a Transform a child of its own child."); return; }
            var go = gameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            var oldRootScene = root.gameObject.ownScene;
            if (parentRaw != null) parentRaw.children.Remove(this);
            parentRaw = p;
            if (p != null) p.children.Add(this); else go.ownScene = oldRootScene;
            if (worldPositionStays)
            {
                rotation = rot; position = pos;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool nowActive = go.activeInHierarchy;
            if (!wasActive && nowActive) GameObject.Activate(go);
            else if (wasActive && !nowActive) GameObject.Deactivate(go);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// The rect comes from sizeDelta and pivot alone; in Unity it also depends on the anchors
        /// and the parent's rect, and matches this only when the anchors coincide.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
