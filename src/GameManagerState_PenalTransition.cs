/*
 * Waits Timer seconds after entering (1.5 by default), then switches the game to
 * GameManagerState_PenalTopDown so the next shootout kick is set up.
 */
using UnityEngine;

public class GameManagerState_PenalTransition : GameManagerState
{
	private float timeCounter;

	public float Timer = 1.5f;

	public override void Enter(FSMData data = null)
	{
		base.Enter(data);
		timeCounter = Timer;
	}

	protected override void Update()
	{
		base.Update();
		if (timeCounter > 0f)
		{
			timeCounter -= Time.deltaTime;
		}
		else
		{
			game.SetState<GameManagerState_PenalTopDown>();
		}
	}
}
