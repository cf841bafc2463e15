/*
 * Passes each trigger entry on this collider to the assigned GamePlayer and ignores it while none
 * is assigned.
 */
using UnityEngine;

public class GamePlayerCollider : MonoBehaviour {
	public GamePlayer player;

	public GamePlayer Player{
		get{
			return player;
		}
	}

	void Awake () {
	}

	void OnTriggerEnter(Collider other) {
		if (player != null){
			player.OnPlayerTriggerEnter(other);
		}

	}
}
