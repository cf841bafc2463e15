/*
 * Input source that overrides the axis and button queries to report no input: axis 0, and no
 * button held, pressed or released.
 */
using UnityEngine;

public class Input_AI : GameInput{
	
	public override float GetAxis(string axisID){
		return 0f;
	}

	public override bool GetButton(string actionName){
		return false;
	}

	public override bool GetButtonDown(string actionName){
		return false;
	}

	public override bool GetButtonUp(string actionName){
		return false;		
	}	
}
