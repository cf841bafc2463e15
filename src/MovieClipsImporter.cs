/*
 * A MonoBehaviour whose Start and Update hooks have empty bodies.
 */
using UnityEngine;

public class MovieClipsImporter : MonoBehaviour{
	void Start(){

	}

	void Update(){
	
	}
}
