/*
 * In Awake, when activated, points the Canvas at the camera on the first child of Camera.main.
 */
using UnityEngine;

public class setCanvasCamera : MonoBehaviour {
    
    public bool activated = true;
	void Awake () {
        if (activated)
        {
            GetComponent<Canvas>().worldCamera = Camera.main.transform.GetChild(0).GetComponent<Camera>();
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
