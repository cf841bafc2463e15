/*
 * Sets up a free kick. Enter records the spot and the kicker from the FSM data, and after duration
 * seconds Update starts one fade whose callback, OnReady, places ball and kicker, gives control to
 * the kicker's team and moves to the next game state. NextPlayerState and NextGameState are
 * virtual so derived states can change where the kick leads.
 */
using UnityEngine;

public class GameManagerState_FreeKick : GameManagerState
{
	public float duration = 1.0f;
	public float kickDistanse = 6.0f;

	private float counter;
	private Vector3 position;
	protected GamePlayer player;
	private int nodeId;
	
	private bool ready;

	public override void Enter (FSMData data = null) 
	{
		base.Enter (data);

        // data must not be null, since its fields are read here before any check.
        Debug.Log(false + "  " + (data.GamePlayerData == null) + "  " + data.IntData); 
        
        counter = duration;
		
		position = data.Vector3Data;
		player = data.GamePlayerData;
		
		game.Ball.LastPlayerTouched = player; 
		
		game.Ball.SetState<BallState_OutOfBounds> (null);
		
		ready = false;
		
		player.Mover.SetRunning (false);
	}

	
	protected override void Update()
	{
		base.Update ();

		counter -= Time.deltaTime;
		
		// ready makes the fade start only once even though counter keeps falling on later frames.
		if(counter < 0.0f && !ready)
		{
			ready = true;

            Fade.Instance.Speed = 0.7f;
            Fade.Instance.StayCounter = 0f;
			Fade.Instance.Activate(()=>	{OnReady();});
        }
	}


    protected virtual void NextGameState()
    {
        game.SetState<GameManagerState_PlayOn>(null);
    }

	protected virtual void OnReady()
	{
        game.GameCamera.SetTargetGameObject (game.Ball.transform);		
 
        game.Ball.SetPosition (position + Vector3.up * game.Ball.InitialPosition.y);

		// The kicker stands kickDistanse behind the ball on the line from its goal point through
		// the spot: with the spot at (10,0,0) and the goal point at (50,0,0) the direction is
		// (-1,0,0), so the kicker lands at (4,0,0).
		player.transform.position = position + (position - player.getGoalPoint()).normalized * kickDistanse;
		
		player.Rb.velocity = Vector3.zero;
        game.Ball.SetVelocity (Vector3.zero);
        game.Ball.Rb.angularVelocity = Vector3.zero;

        NextPlayerState ();

        game.SwitchPlayerTo(player, player.manager.GetTeamInputID(player.GetTeam(), 0), false, true);
        
        game.Ball.SetState<BallState_OutOfBounds>(null);

        NextGameState();
	}



    protected virtual void NextPlayerState()
    {
        player.SetState<GamePlayerState_FreeKick>(null);
   }

	public override void Leave ()
	{
		base.Leave ();

        // Team 0 maps to 1 and team 1 maps to 0.
        SetOtherTeamStatic((player.GetTeam() + 1) % 2);

        game.GetHudManager().clearInfo();
    }

    void SetOtherTeamStatic(int t)
    {
        // Starting at 1 leaves index 0 of that team untouched.
        for (int i = 1; i < game.GetPlayers(t).Length; i++)
        {

            FSMData data = new FSMData();

            game.GetPlayers(t)[i].SetState<GamePlayerState_PlayerControlled>(data);
        }
    }
}
