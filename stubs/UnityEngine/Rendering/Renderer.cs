// Stand-in for Unity's Renderer family (UnityEngine): Renderer, MeshRenderer, SkinnedMeshRenderer,
// SpriteRenderer, TrailRenderer. Plain: they keep their materials and values and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared;
        readonly HashSet<Material> owned = new HashSet<Material>();
        public bool enabled { get; set; } = true;

        // A blank placeholder material until art is assigned.
        public Material[] sharedMaterials
        {
            get => (Material[])Shared.Clone();
            set { shared = (Material[])(value ?? new Material[0]).Clone(); owned.Clear(); }
        }
        Material[] Shared => shared ?? (shared = new[] { new Material((Shader)null) { name = "Default-Material" } });
        public Material sharedMaterial
        {
            get => Shared.Length > 0 ? Shared[0] : null;
            set { if (Shared.Length == 0) shared = new Material[1]; shared[0] = value; owned.Remove(value); }
        }
        // Like Unity, reading material(s) gives this renderer its own copies of the shared materials.
        Material Own(int i)
        {
            var m = Shared[i];
            if (m != null && !owned.Contains(m))
            {
                m = shared[i] = new Material(m) { name = m.name + " (Instance)" };
                owned.Add(m);
            }
            return m;
        }
        public Material[] materials
        {
            get { for (int i = 0; i < Shared.Length; i++) Own(i); return (Material[])shared.Clone(); }
            set { sharedMaterials = value; foreach (var m in shared) if (m != null) owned.Add(m); }
        }
        public Material material
        {
            get => Shared.Length > 0 ? Own(0) : null;
            set { sharedMaterial = value; if (value != null) owned.Add(value); }
        }
        // Plain: a zero-size box at the object's position.
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public void BakeMesh(Mesh mesh)
        {
            if (sharedMesh == null) return;
            mesh.vertices = sharedMesh.vertices; mesh.uv = sharedMesh.uv; mesh.triangles = sharedMesh.triangles;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public void Clear() { }
    }
}
