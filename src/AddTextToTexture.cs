using UnityEngine;

/// <summary>
/// Sits on the shirt mesh and puts the shirt number on the kit. The text is kept here; no
/// glyphs are drawn into the texture.
/// </summary>
public class AddTextToTexture : MonoBehaviour
{
	[SerializeField]
	private string text;

	public void SetText(string text)
	{
		this.text = text;
	}
}
