/*
 * Copies the MeshRenderer's enabled flag onto a BoxCollider every frame and adds the collider at
 * start if it is missing; with no MeshRenderer the collider is left as it is.
 */
using UnityEngine;

public class InputBlocker : MonoBehaviour{
	private MeshRenderer activeReference;	
	private BoxCollider bc;
	
	private void Start(){
		activeReference = this.gameObject.GetComponent<MeshRenderer>();		
		bc = this.gameObject.GetComponent<BoxCollider>();

		if(bc == null){
			bc = this.gameObject.AddComponent<BoxCollider>();
		}
	}
	
	private void Update(){
		if(activeReference != null){
			bc.enabled = activeReference.enabled;
		}
	}	
}
