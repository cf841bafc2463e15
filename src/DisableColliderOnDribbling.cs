using UnityEngine;

/// <summary>
/// On the feet collider of a player's model: the kick turns it off so the released ball does not
/// hit the kicker's feet, and the player turns it back on with its area colliders.
/// </summary>
public class DisableColliderOnDribbling : MonoBehaviour
{
	private Collider feetCollider;

	public void Init()
	{
		feetCollider = GetComponent<Collider>();
		EnableCollider();
	}

	public void EnableCollider()
	{
		feetCollider.enabled = true;
	}

	public void DisableCollider()
	{
		feetCollider.enabled = false;
	}
}
