using UnityEngine;
using UnityEngine.UI;

public class versionNumber : MonoBehaviour {
	// Use this for initialization
	void Start () {
        // Needs a Text component on this object. The value comes from Application.version.
        GetComponent<Text>().text = "version " + Application.version;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
