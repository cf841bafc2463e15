using UnityEngine;

/// <summary>
/// Has no behaviour yet; attaching it to an object changes nothing at runtime.
/// </summary>
public class SoundManager : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
