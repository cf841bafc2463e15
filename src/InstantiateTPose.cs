using UnityEngine;

/// <summary>
/// Builds the player model for a menu player: the T-Pose prefab is instantiated as a child in
/// Awake, so the "T-Pose_player(Clone)" parts that skinner dresses exist as soon as the object
/// does, and its Animator is kept for forceAnimation, SetAnimationValues and AnimationsInMenu.
/// </summary>
public class InstantiateTPose : MonoBehaviour
{
	public GameObject TPose;
	public Animator animator;

	void Awake()
	{
		GameObject model = Instantiate(TPose, transform);
		animator = model.GetComponent<Animator>();
	}
}
