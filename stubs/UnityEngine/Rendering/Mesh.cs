// Stand-in for Unity's Mesh and MeshFilter (UnityEngine): plain geometry storage, nothing drawn.
namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        int[] tris = new int[0];
        // Like Unity, the arrays are copied in and out.
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])(value ?? new Vector3[0]).Clone(); }
        public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = (Vector2[])(value ?? new Vector2[0]).Clone(); }
        public int[] triangles { get => (int[])tris.Clone(); set => tris = (int[])(value ?? new int[0]).Clone(); }
        public Bounds bounds { get; set; }
        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            Vector3 min = verts[0], max = verts[0];
            foreach (var v in verts) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
        /// <summary>
        /// This stub does nothing here, since it keeps no normals, whereas Unity computes vertex
        /// normals from the triangles.
        /// </summary>
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        [System.NonSerialized] Mesh own;
        public Mesh sharedMesh { get; set; }
        // Like Unity, reading mesh gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (own == null || own != sharedMesh)
                {
                    own = new Mesh { name = sharedMesh != null ? sharedMesh.name + " Instance" : "Mesh" };
                    if (sharedMesh != null) { own.vertices = sharedMesh.vertices; own.uv = sharedMesh.uv; own.triangles = sharedMesh.triangles; own.bounds = sharedMesh.bounds; }
                    sharedMesh = own;
                }
                return own;
            }
            set { own = value; sharedMesh = value; }
        }
    }
}
