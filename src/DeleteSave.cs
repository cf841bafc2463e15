/*
 * Clears every stored PlayerPrefs key once, when this component starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DeleteSave : MonoBehaviour {

	void Start () {
        PlayerPrefs.DeleteAll();
    }

	void Update () {
		
	}
}
