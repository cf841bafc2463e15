using UnityEngine;

/// <summary>
/// On the goalkeeper's block colliders (legs and arms): the keeper forwards the ball hitting one
/// of them here, and it reaches his current state as a touch, like the area triggers.
/// </summary>
public class GoalieBlockCollider : MonoBehaviour
{
	private GamePlayer player;

	public void OnCollisionEnter(Collision collision)
	{
		if (player == null)
		{
			player = GetComponentInParent<GamePlayer>();
		}
		player.OnPlayerTriggerEnter(collision.collider);
	}
}
