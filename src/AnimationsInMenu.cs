using UnityEngine;

/// <summary>
/// Menu celebration: when a team or country is confirmed, the menu player plays one of the listed
/// animations at once with no blend, on the Animator its InstantiateTPose built.
/// </summary>
public class AnimationsInMenu : MonoBehaviour
{
	[SerializeField]
	private string[] animations;

	/// <summary>
	/// Picks one of the animations at random; the player needs an InstantiateTPose beside its
	/// GamePlayer.
	/// </summary>
	public void Animate(GamePlayer player)
	{
		Animator animator = player.GetComponent<InstantiateTPose>().animator;
		animator.CrossFade(animations[Random.Range(0, animations.Length)], 0.0f);
	}
}
