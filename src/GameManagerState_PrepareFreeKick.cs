/*
 * Prepares a restart. Enter stores the spot, the taker and a node id. After duration seconds,
 * Update starts a fade whose callback places the taker, puts the ball at GoalKickPoints[nodeId] on
 * the ground, stops both and gives the taker control. Subclasses override KickerNextState,
 * NextState and OnReady. By default these lead to the free-kick player state and the GoalKick game
 * state.
 */
using UnityEngine;

public class GameManagerState_PrepareFreeKick : GameManagerState
{
	private float counter;

	private Vector3 position;

	private GamePlayer player;

	private int nodeId;

	public float duration = 1f;

	public override void Enter(FSMData data = null)
	{
		base.Enter(data);
		counter = duration;
		position = data.Vector3Data;
		player = data.GamePlayerData;
		game.Ball.LastPlayerTouched = player;
		nodeId = data.IntData;
	}

	protected override void Update()
	{
		base.Update();
		counter -= Time.deltaTime;
		if (counter < 0f)
		{
			// Resetting to 1 keeps Activate from being called again every frame while the fade
			// plays.
			counter = 1f;
			Fade.Instance.StayCounter = 0.5f;
			Fade.Instance.Speed = 1f;
			Fade.Instance.Activate(delegate
			{
				// The taker stands 1.5 units from the spot along forward times CourtSide, so the
				// offset flips with the side.
				player.transform.position = position + Vector3.forward * 1.5f * player.CourtSide;
				game.Ball.SetPosition(game.GoalKickPoints[nodeId].x * Vector3.right + game.GoalKickPoints[nodeId].z * Vector3.forward);
				player.Rb.velocity = Vector3.zero;
				game.Ball.SetVelocity(Vector3.zero);
				game.Ball.Rb.angularVelocity = Vector3.zero;
				game.Ball.SetState<BallState_OutOfBounds>();
				KickerNextState();
				game.SwitchPlayerTo(player, player.manager.GetTeamInputID(player.GetTeam(), 0), goAuto: false, ignoreBallDribbler: true);
				NextState();
				OnReady(player.GetTeam());
			}, useDelay: true);
		}
	}

	protected virtual void KickerNextState()
	{
		player.SetState<GamePlayerState_FreeKick>();
	}

	protected virtual void NextState()
	{
		game.SetState<GameManagerState_GoalKick>();
	}

	protected virtual void OnReady(int atkTeam)
	{
	}

	public override void Leave()
	{
		base.Leave();
		game.Ball.LastPlayerTouched = player;
		player.manager.GetHudManager().clearInfo();
	}
}
