/*
 * Static helpers for cloning game objects, walking hierarchies and finding children by name.
 * Duplicate clones an object and reattaches it under a given parent or under the source's parent.
 * ApplyToGameObjectAndChildren recurses depth first, while SetLayer covers the same tree with an
 * explicit stack.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class GameObjectUtils{			
	public delegate void GameObjectDelegate(GameObject gObj);

	public static TComponent AddComponent<TComponent>(GameObject gObj) where TComponent : Component{
		TComponent comp = gObj.AddComponent<TComponent>();		
		return comp;
	}
	
	public static GameObject Duplicate(GameObject baseGameObject, Transform forcedParent = null)
	{
		GameObject newObject = MonoBehaviour.Instantiate(baseGameObject) as GameObject;
		
		if( forcedParent != null )
		{
			newObject.transform.parent = forcedParent;
		}else if(baseGameObject.transform.parent != null){
			newObject.transform.parent = baseGameObject.transform.parent; 
		}
		// Scale is copied as a local value and position in world space, so the clone lands exactly
		// where the source is.
		newObject.transform.localScale = baseGameObject.transform.localScale;
		newObject.transform.position = baseGameObject.transform.position;
		
		return newObject;
	}
	
	public static void ApplyToGameObjectAndChildren(GameObject baseGameObject, GameObjectDelegate gObjDelegate)
	{		
		if(baseGameObject != null){
			gObjDelegate(baseGameObject);
			// Walking from the last index down means that a delegate which moves the current child
			// out of this parent does not shift the indices still to be visited.
			for(int i = baseGameObject.transform.childCount - 1; i >= 0; i--){
				ApplyToGameObjectAndChildren(baseGameObject.transform.GetChild(i).gameObject, gObjDelegate);
			}
		}
	}

	public static GameObject FindChild(GameObject parent, string childName){
		// GetComponentsInChildren includes the parent itself and skips inactive objects by
		// default, so the parent can match and the first match in hierarchy order wins.
		foreach(Transform child in parent.GetComponentsInChildren<Transform>())
		{
			if(child.name == childName) return child.gameObject;
		}
		return null;
	}

	public static List<GameObject> FindChildren(GameObject parent, string childName){
		List<GameObject> children = new List<GameObject>();
		foreach(Transform child in parent.GetComponentsInChildren<Transform>())
		{
			if(child.name == childName) children.Add(child.gameObject);
		}
		return children;
	}
	
	public static void SetLayer(GameObject gObj, string layerName, bool setChildrenLayer = true){
		int layer = LayerMask.NameToLayer(layerName);
		// Each popped transform gets the layer, and its children are pushed only when
		// setChildrenLayer is true; with false, just gObj changes.
		var theStack = new Stack<Transform>();
		theStack.Push(gObj.transform);
		while ( theStack.Count != 0 ) {
			Transform t = theStack.Pop();
			t.gameObject.layer = layer;
			if ( setChildrenLayer ) {
				foreach ( Transform tChild in t ) {
					theStack.Push(tChild);
				}
			}
		}
	}	
}
