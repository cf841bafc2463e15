/*
 * On start, gives each object under this MovieClip whose name equals blockerName an InputBlocker,
 * adding one only where none exists; with no MovieClip on this object it does nothing.
 */
using UnityEngine;

public class BlockersContainer : MonoBehaviour{
	public string blockerName = "block_area";
	
	private void Start(){		
		MovieClip mc = GetComponent<MovieClip>();
		if(mc == null)
			return;

		Transform[] allChildren = mc.GetComponentsInChildren<Transform>();
		foreach(Transform child in allChildren){
			if(child.name.Equals(blockerName)){
				InputBlocker blocker = child.gameObject.GetComponent<InputBlocker>();
				if(blocker == null){
					blocker = child.gameObject.AddComponent<InputBlocker>();
				}
			}
		}
	}
}
