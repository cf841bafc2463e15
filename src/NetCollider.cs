/*
 * Keeps a mesh collider matching the current pose of a skinned mesh renderer. Start gives the
 * collider a mesh copied from the renderer's shared vertices, uvs and triangles. Every Update then
 * bakes the renderer into a fresh mesh, swaps it into the collider, and destroys the mesh it
 * replaced.
 */
using UnityEngine;

public class NetCollider : MonoBehaviour
{
	public Cloth cloth;
	public SkinnedMeshRenderer skinnedMeshRenderer;

	private MeshCollider meshCollider;
	private MeshFilter meshFilter;
	
	void Start ()
	{
		meshCollider = GetComponent<MeshCollider> ();
		meshFilter = GetComponent<MeshFilter> ();

		Mesh myMesh = new Mesh ();
		myMesh.name = "EL MESH";
		myMesh.vertices = cloth.vertices;
		myMesh.RecalculateBounds ();

		Mesh newMesh = new Mesh ();
		newMesh.name = "Scripted_Plane_New_Mesh";
		newMesh.vertices = skinnedMeshRenderer.sharedMesh.vertices;
		newMesh.uv = skinnedMeshRenderer.sharedMesh.uv;
		newMesh.triangles = skinnedMeshRenderer.sharedMesh.triangles;
		newMesh.RecalculateNormals();

		meshCollider.inflateMesh = true;
		meshCollider.sharedMesh = null;
		meshCollider.sharedMesh = newMesh;
	}

	void CopyVertices() {
		// Reads vertex index 30, so the shared mesh needs at least 31 vertices.
		Debug.Log("skinnedMeshRenderer.sharedMesh.vertices[30]: " + skinnedMeshRenderer.sharedMesh.vertices[30]);
		Mesh previousMesh = meshCollider.sharedMesh;
		Mesh collisionMesh = new Mesh();
		skinnedMeshRenderer.BakeMesh(collisionMesh);

		meshCollider.inflateMesh = true;
		meshCollider.sharedMesh = null;
		meshCollider.sharedMesh = collisionMesh;
		// Destroying the replaced mesh keeps only one baked mesh alive instead of one per frame;
		// the first call also destroys the mesh built in Start.
		if (previousMesh != null) {
			Destroy (previousMesh);
		}
	}

	void Update()
	{
		CopyVertices ();
	}
}
