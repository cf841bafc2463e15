/// <summary>
/// Tutorial free kick: on entry it stops the player and marks them as the ball's last toucher.
/// Holding shot hands off to a loose-ball strike that returns the player to idle when done. Leaving
/// during the tutorial goal manager state forces that state's late restart before base cleanup.
/// </summary>
public class GamePlayerState_TutorialKick : GamePlayerState_FreeKick
{
	private bool showBar;

	public override void Enter(FSMData data = null)
	{
		base.Enter(data);
		player.Mover.SetRunning(false);
		player.Rb.velocity = UnityEngine.Vector3.zero;
		player.manager.Ball.LastPlayerTouched = player;
	}

	protected override void HumanUpdate()
	{
		if (player.PlayerInput.GetButton("shot"))
		{
			FSMData fSMData = new FSMData("shot");
			fSMData.BoolData = showBar;
			fSMData.BoolData2 = true;
			fSMData.ActionData = delegate
			{
				player.SetState<GamePlayerState_Iddle>();
			};
			player.SetState<GamePlayerState_LooseBallStrike>(fSMData);
		}
	}

	public override void Leave()
	{
		if (player.manager.CurrentState is GameManagerState_TutorialGoal)
		{
			((GameManagerState_TutorialGoal)player.manager.CurrentState).ForceLateRestart();
		}
		base.Leave();
	}
}
