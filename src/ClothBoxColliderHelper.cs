using UnityEngine;

/// <summary>
/// While the ball stays in this trigger, slows the ball down more the further it has moved along x.
/// </summary>
public class ClothBoxColliderHelper : MonoBehaviour {
	private BoxCollider boxCollider;

	// Use this for initialization
	void Start () {
		boxCollider = GetComponent<BoxCollider> ();
	}
	
	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.CompareTag("Ball")) 
		{
			Debug.Log ("BALL ENTRA A BOX");

			Rigidbody rb = other.gameObject.GetComponent<Rigidbody> ();
		}
	}

	void OnTriggerStay (Collider other)
	{
		if (other.gameObject.CompareTag("Ball")) 
		{
			Rigidbody rb = other.gameObject.GetComponent<Rigidbody> ();

			// Reading the ball's bounds assumes it has both a Rigidbody and a SphereCollider.
			float ballMaxX = rb.GetComponent<SphereCollider> ().bounds.max.x;

			// Calculate the distance from ball to box edge
			float distToEdge = boxCollider.bounds.max.x - ballMaxX;

			// Calculate penetration factor (0 = just entered, 1 = deeply resting in box)
			// Check how far in is the ball relative to box
			float penetrationFactor = 1f - (distToEdge / (boxCollider.bounds.extents.x * 2f));

			Debug.Log ("BALL QUEDA EN BOX - ballMaxX: " + ballMaxX + " - distToEdge: " + distToEdge + " - penetrationFactor: " + penetrationFactor);

			// Scale ball's velocity accordingly
			rb.velocity = new Vector3 (rb.velocity.x * (1f - penetrationFactor), rb.velocity.y * (1f - penetrationFactor), rb.velocity.z * (1f - penetrationFactor));
		}
	}
}
