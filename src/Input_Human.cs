/*
 * Human input source backed by a Rewired player. Construction registers the instance in the
 * manager's GameInput table under the player id and then looks up the matching Rewired player.
 * Axis and button queries forward straight to Rewired, while vibration, touch and light colour
 * loop over every joystick the player owns. Touch and light colour act only on joysticks that
 * expose the PS4 gamepad extension.
 */
using UnityEngine;
using Rewired;
using Rewired.Platforms.PS4;

[System.Serializable]
public class Input_Human : GameInput{		
	private Player rewiredPlayer;
	[Range(0,1)]
	public int team;	

	public Input_Human(int playerId, int team, SimpleGameManager manager){				
		this.team = team;
		// Writes this instance into the manager's GameInput at index playerId, replacing whatever
		// was registered there.
		manager.GameInput[playerId] = this;		
		rewiredPlayer = ReInput.players.GetPlayer(playerId);
	}

	public override int GetId(){		
		return rewiredPlayer.id;
	}

	public Player RewiredPlayer{
		get{return rewiredPlayer;}
	}

	public override float GetAxis(string axisID){		
		return rewiredPlayer.GetAxis(axisID);
	}

	public override void SetVibration(float leftMotorLevel, float rightMotorLevel, float leftMotorDuration, float rightMotorDuration){		
		foreach(Joystick joystick in rewiredPlayer.controllers.Joysticks){
			// Joysticks without vibration support are skipped, so a player who has none of them
			// gets no vibration and no error.
			if(!joystick.supportsVibration) continue;
			joystick.SetVibration(leftMotorLevel, rightMotorLevel, leftMotorDuration, rightMotorDuration);
		}
	}
	
	public override bool GetButton(string actionName){		
		return rewiredPlayer.GetButton(actionName);
	}

	public override bool GetButtonDown(string actionName){		
		return rewiredPlayer.GetButtonDown(actionName);		
	}
	
	public override bool GetButtonUp(string actionName){		
		return rewiredPlayer.GetButtonUp(actionName);		
	}

	public override bool GetTouchPosition(int touchIdx, out Vector2 touchPosition){		
		bool result = false;
		touchPosition = Vector2.zero;
		foreach(Joystick joystick in rewiredPlayer.controllers.Joysticks){
			PS4GamepadExtension pad = joystick.GetExtension<PS4GamepadExtension>();
			if(pad == null) continue;
			// Each PS4 pad overwrites result, so with two pads where the first is touched and the
			// second is not, the second pad's false is returned.
			result = pad.GetTouchPosition(touchIdx,ref touchPosition);
		}
		return result;
	}

	public override void SetColor(Color color){
		foreach(Joystick joystick in rewiredPlayer.controllers.Joysticks){
			PS4GamepadExtension pad = joystick.GetExtension<PS4GamepadExtension>();
			if(pad == null) continue;
			pad.SetLightColor(color);
		}
	}
}
