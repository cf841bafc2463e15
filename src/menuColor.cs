/*
 * Colors the Pared, Piso and Buttons materials according to the current game mode, using the
 * mode's enum value as an index into Colors and ButtonsColor. Start applies the colors instantly,
 * while UpgradeColorSmoothly tweens to them with DOTween over changeColorDuration.
 */
using UnityEngine;
using DG.Tweening;

public class menuColor : MonoBehaviour {

	[SerializeField]
	private MeshRenderer Pared;
	[SerializeField]
	private MeshRenderer Piso;
	[SerializeField]
	private MeshRenderer[] Buttons;
	[SerializeField]
	private Color[] Colors = new Color[6];
	[SerializeField]
	private Ease changeColorEase = Ease.OutQuad;
	[SerializeField]
	private float changeColorDuration = 2.5f;
	[SerializeField]
	private Color[] ButtonsColor = new Color[6];


	/// <summary>
	/// There are six GameMode values, so each array needs six entries. For example, Online (4)
	/// reads Colors[4] and ButtonsColor[4].
	/// </summary>
	public void UpgradeColorSmoothly () {
		//Redimentions color
		Pared.material.DOColor (Colors[(int)matchData.Instance.gameMode],changeColorDuration).SetEase (changeColorEase);
		Piso.material.DOColor (Colors[(int)matchData.Instance.gameMode], changeColorDuration).SetEase (changeColorEase);
		for (int i = 0; i < Buttons.Length; i++) {
			Buttons[i].material.DOColor (ButtonsColor[(int)matchData.Instance.gameMode], changeColorDuration).SetEase (changeColorEase);
		}
	}

	public void UpgradeColorDirectly () {
		//Redimentions color
		Pared.material.color = Colors[(int)matchData.Instance.gameMode];
		Piso.material.color = Colors[(int)matchData.Instance.gameMode];
		for (int i = 0; i < Buttons.Length; i++) {
			Buttons[i].material.color = ButtonsColor[(int)matchData.Instance.gameMode];
		}
	}
	
	void Start () {
		UpgradeColorDirectly ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
