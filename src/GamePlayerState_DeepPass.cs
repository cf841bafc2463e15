/*
 * Deep pass: the center check always passes and the team's index-0 player is excluded as a
 * receiver. The ball's velocity is strengthened with the distance to the aim point. After the
 * kick, control moves to the target, which then runs forward.
 */
using UnityEngine;

public class GamePlayerState_DeepPass : GamePlayerState_Passing {
	public float distanceStrMultiplierX =0.01f;
	public float distanceStrMultiplierZ =0.01f;
	public float maxSqrStr=1000;
	public override void Enter(FSMData data=null){
		base.Enter (data);
		discartPlayerPass=player.manager.players[player.GetTeam()][0];
	}
	protected override  bool checkCenter(Vector3 targetCenter){
		return true;
	}
	protected override Vector3  GetBallVelocityOnKick (float chargeFactor)
	{
		Vector3 vel= base.GetBallVelocityOnKick (chargeFactor);
		// Moves the stored aim point by centerOffset along the court side before the distance is
		// measured.
		lastAutoAimPosition+= Vector3.right*centerOffset*player.CourtSide;

		// Adds strength per axis with the sign of vel. A zero component adds nothing.
		float magx = Mathf.Abs (player.transform.position.x - lastAutoAimPosition.x) * distanceStrMultiplierX*System.Math.Sign(vel.x);
		// For example, a 30-unit x gap at 0.01 adds 0.3 to vel.x.
		float magz = Mathf.Abs (player.transform.position.z - lastAutoAimPosition.z) * distanceStrMultiplierZ*System.Math.Sign(vel.z);
		vel += Vector3.right * magx+ Vector3.forward * magz;
		return vel;
	}


/// <summary>
/// Human control goes to the pass target, which then runs forward for a while.
/// </summary>
protected override void TargetNextState(GamePlayer autoAimTarget){
						player.manager.SwitchPlayerTo (autoAimTarget, player.manager.GetPlayerIDToPass (player.PlayerInput.GetId ()),false,true);
						autoAimTarget.SetState<GamePlayerState_GoForwardAWhile> ();
	}
}
