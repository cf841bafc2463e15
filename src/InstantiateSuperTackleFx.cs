using UnityEngine;

/// <summary>
/// Attaches the super tackle effect to the player; it shows only while a slide tackle lasts.
/// </summary>
public class InstantiateSuperTackleFx : MonoBehaviour
{
	private string fxName = "super_tackle_fx";
	private GameObject fx;

	public void InstantiateEffect()
	{
		fx = Instantiate(Resources.Load<GameObject>("PowerUpFxs/" + fxName), transform);
		fx.SetActive(false);
	}

	public void StartEffect()
	{
		fx.SetActive(true);
	}

	public void StopEffect()
	{
		fx.SetActive(false);
	}
}
