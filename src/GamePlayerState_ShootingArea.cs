/*
 * Inherits all shooting behavior unchanged under its own state type.
 */
using UnityEngine;


public class GamePlayerState_ShootingArea : GamePlayerState_Shooting {
	
	public GamePlayerState_ShootingArea () {}
}
