/*
 * Adds nothing to the base state: Enter, Update and Leave only call their base versions.
 */
using UnityEngine;


public class GameManagerState_Lateral : GameManagerState
{

	public override void Enter (FSMData data = null) 
	{
		base.Enter (data);

	}

	
	protected override void Update()
	{
		base.Update ();
	}
	
	public override void Leave ()
	{
		base.Leave ();
	}
}
