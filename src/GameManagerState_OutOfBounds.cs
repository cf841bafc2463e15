/*
 * Puts the ball into its out-of-bounds state on entry and overrides Update with an empty body, so
 * the base per-frame logic does not run while active.
 */
using UnityEngine;

public class GameManagerState_OutOfBounds : GameManagerState
{
	
	public override void Enter (FSMData data = null) 
	{
		base.Enter (data);

		game.Ball.SetState<BallState_OutOfBounds> (null);
	}
	
	protected override void Update()
	{

	}
	
	public override void Leave ()
	{
		base.Leave ();
	}
}
