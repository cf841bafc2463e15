/*
 * Cycles a float property of the renderer's shared material through floatValues, blending each
 * entry into the next over time seconds and wrapping from the last entry to the first; every
 * object using that material shows the change.
 */
using UnityEngine;

public class FloatPropertyChange : MonoBehaviour {

	public string propertyName;
	public float[] floatValues;
	public float time = 2f;
	private int currentIndex;
	private int nextIndex;
	private float timer;

	// Use this for initialization
	void Start () {
		if (floatValues == null || floatValues.Length < 2) {
			Debug.Log("Need to setup floatValues array in inspector");
		}
		nextIndex = (currentIndex + 1) % floatValues.Length;
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		if (timer > time) {
			currentIndex = (currentIndex + 1) % floatValues.Length;
			nextIndex = (currentIndex + 1) % floatValues.Length;
			timer = 0;
		}
		// timer/time is the blend fraction, e.g. values 0 and 10 with time 2 and timer 0.5 give
		// 2.5.
		float value = Mathf.Lerp(floatValues[currentIndex], floatValues[nextIndex], timer/time);
		GetComponent<Renderer>().sharedMaterial.SetFloat(propertyName, value);
	}
}
