/*
 * Keeps a mesh collider shaped like the parent cloth and stops the ball's vertical motion while it
 * touches it. Start clones the collider's mesh, and FixedUpdate copies the simulated cloth
 * vertices into that clone every physics step. Each collision callback for an object tagged "Ball"
 * keeps its horizontal velocity and sets the vertical part to zero.
 */
using UnityEngine;

public class ClothMeshColliderHelper : MonoBehaviour
{
	public Mesh mesh;

	private Cloth cloth;
	private MeshCollider meshCollider;
	private SkinnedMeshRenderer skinnedMeshRenderer;

	public float netFriction = 1f;

	// Use this for initialization
	void Start ()
	{
		meshCollider = GetComponent<MeshCollider> ();
		skinnedMeshRenderer = GetComponentInParent<SkinnedMeshRenderer> ();
		cloth = GetComponentInParent<Cloth> ();

		// Cloning gives this collider its own mesh, so writing vertices into it leaves the
		// original shared asset unchanged.
		mesh = Instantiate<Mesh> (meshCollider.sharedMesh);
		meshCollider.sharedMesh = mesh;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void FixedUpdate()
	{
		UpdateMesh ();
	}

	void UpdateMesh() {
		// Clearing and reassigning the collider's mesh makes it rebuild from the new vertices,
		// which changing the vertices alone does not do.
		meshCollider.sharedMesh = null;
		
		mesh.vertices = cloth.vertices;

		meshCollider.sharedMesh = mesh;
	}

	void OnCollisionEnter (Collision collisionInfo)
	{
		if (collisionInfo.collider.gameObject.CompareTag("Ball")) 
		{
			Debug.Log ("BALL ENTRA A RED");

			Rigidbody rb = collisionInfo.collider.gameObject.GetComponent<Rigidbody> ();

			rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
		}
	}

	void OnCollisionExit (Collision collisionInfo)
	{
		if (collisionInfo.collider.gameObject.CompareTag("Ball")) 
		{
			Debug.Log ("BALL SALE DE RED");

			Rigidbody rb = collisionInfo.collider.gameObject.GetComponent<Rigidbody> ();

			rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
		}
	}

	void OnCollisionStay (Collision collisionInfo)
	{
		if (collisionInfo.collider.gameObject.CompareTag("Ball")) 
		{
			Debug.Log ("BALL EN RED");

			Rigidbody rb = collisionInfo.collider.gameObject.GetComponent<Rigidbody> ();

			rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
		}
	}





}
