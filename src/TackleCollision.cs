/*
 * Forwards trigger entries on this collider to the assigned GamePlayer, which must be set before
 * any trigger fires.
 */
using UnityEngine;

public class TackleCollision : MonoBehaviour
{
	public GamePlayer gp;

	private void OnTriggerEnter(Collider other)
	{
		gp.OnPlayerTriggerEnter(other);
	}
}
