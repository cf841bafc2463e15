using UnityEngine;

/// <summary>
/// Remote-side open play. Collisions are ignored so that only the authoritative peer settles ball
/// exits.
/// </summary>
public class GameManagerState_PlayOn_Remote : GameManagerState_PlayOn
{
	public override void Awake()
	{
		base.Awake();
	}

	public override void Enter(FSMData data = null)
	{
		base.Enter(data);
	}

	/// <summary>
	/// Calls base.Update, which is PlayOn's, so the clock and power-ups advance once per frame
	/// while updateClock is set.
	/// </summary>
	protected override void Update()
	{
		if (updateClock)
		{
			base.Update();
		}
		else
		{
			game.PowerUpsManager.UpdatePowerUps();
		}
	}

	public override void Leave()
	{
		base.Leave();
	}

	public override void OnManagerTriggerEnter(Collider other)
	{
	}
}
