/*
 * Each frame asks the game manager whether the ball is near the goal, passing false and 5.
 */
using UnityEngine;

public class obiController : MonoBehaviour {

	public void Update() {
		if (SimpleGameManager.Instance.isBallCloseToGoal(false, 5f)) {
		}
	}
}
