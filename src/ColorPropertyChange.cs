/*
 * Cycles a color property of the renderer's shared material through colorValues, blending each
 * entry into the next over time seconds and wrapping from the last entry to the first; every
 * object using that material shows the change.
 */
using UnityEngine;

public class ColorPropertyChange : MonoBehaviour {

	public string propertyName;
	public Color[] colorValues;
	public float time = 2f;
	private int currentIndex;
	private int nextIndex;
	private float timer;

	// Use this for initialization
	void Start () {
		if (colorValues == null || colorValues.Length < 2) {
			Debug.Log("Need to setup colorValues array in inspector");
		}
		nextIndex = (currentIndex + 1) % colorValues.Length;
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		if (timer > time) {
			currentIndex = (currentIndex + 1) % colorValues.Length;
			nextIndex = (currentIndex + 1) % colorValues.Length;
			timer = 0;
		}
		// timer/time is the blend fraction, e.g. time 2 and timer 0.5 give a quarter of the way to
		// the next color.
		Color value = Color.Lerp(colorValues[currentIndex], colorValues[nextIndex], timer/time);
		GetComponent<Renderer>().sharedMaterial.SetColor(propertyName, value);
	}
}
