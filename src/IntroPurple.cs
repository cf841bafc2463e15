/*
 * Starts a coroutine at startup that logs one message and finishes after yielding for a single
 * frame.
 */
using System.Collections;
using UnityEngine;

public class IntroPurple : MonoBehaviour{
	void Start(){
		StartCoroutine(DoStartWithVideo());	
	}

	private IEnumerator DoStartWithVideo(){
		Debug.Log("PLAYING MOVIES...");
		yield return null;
	}
}
