/*
 * Holds inspector-tunable numbers for power-up appearance timing; the Unity callbacks shown here
 * are empty, so nothing in this class acts on them.
 */
using UnityEngine;

public class powerUpSettings : MonoBehaviour {

	public int difGoles;
	public float AppearTimeInDifGoles =  2000;
	public float AppearDeltaTimeInDifGoles = 200;
	public float AppearTimeInDraw = 3000;
	public float AppearDeltaTimeInDraw = 200;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
