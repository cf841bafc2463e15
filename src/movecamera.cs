/*
 * Flies the camera freely from the keyboard. A/D, W/S and T/G move it 0.5 units per frame along
 * its local axes. Q/E turn it about its local y axis and R/F about its local x axis, one degree
 * per frame.
 */
using UnityEngine;

public class movecamera : MonoBehaviour {

	public Camera maincamera;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Steps are per frame and not scaled by Time.deltaTime, so speed follows the frame rate.
		if (Input.GetKey (KeyCode.A)){
			maincamera.transform.Translate (Vector3.left * 0.5f);
		}
		if (Input.GetKey (KeyCode.D)){
			maincamera.transform.Translate (Vector3.right * 0.5f);
		}
		if (Input.GetKey (KeyCode.W)){
			maincamera.transform.Translate (Vector3.forward * 0.5f);
		}
		if (Input.GetKey (KeyCode.S)){
			maincamera.transform.Translate (Vector3.back * 0.5f);
		}
		if (Input.GetKey (KeyCode.Q)){
			maincamera.transform.Rotate (Vector3.down);
		}
		if (Input.GetKey (KeyCode.E)){
			maincamera.transform.Rotate (Vector3.up);
		}
		if (Input.GetKey (KeyCode.R)){
			maincamera.transform.Rotate (Vector3.left);
		}
		if (Input.GetKey (KeyCode.F)){
			maincamera.transform.Rotate (Vector3.right);
		}
		if (Input.GetKey (KeyCode.T)){
			maincamera.transform.Translate (Vector3.up * 0.5f);
		}
		if (Input.GetKey (KeyCode.G)){
			maincamera.transform.Translate (Vector3.down * 0.5f);
		}
	}
}
