/*
 * Freezes play for `time` seconds and then moves the game to the play-on state. Enter starts the
 * countdown and runs the freeze once, and each Update before the countdown expires runs the freeze
 * again.
 */
using UnityEngine;

public class GameManagerState_TimeEnd : GameManagerState
{
    public float time;
    protected float counter;

    protected Rigidbody cameraRB;

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);

        counter = time;

        ShutDownGO();


    }

    /// <summary>
    /// Clears the camera target, idles the dribbler, puts the ball out of bounds, and idles each
    /// player on both teams whose state allows switching. Running it every frame keeps anyone from
    /// resuming during the countdown.
    /// </summary>
    protected void ShutDownGO()
    {


        game.GameCamera.SetTargetGameObject(null);
        


        if (game.Ball.Dribbler != null)
        {
            game.Ball.Dribbler.SetState<GamePlayerState_Iddle>();
        }

        game.Ball.SetState<BallState_OutOfBounds>();

        cameraRB = Camera.main.GetComponent<Rigidbody>();

        for (int i = 0; i < 2; i++)
        {
            foreach (GamePlayer p in game.players[i])
            {

                if (p.CurrentState.CanBeSwitchTo())
                {
                    p.SetState<GamePlayerState_Iddle>();
                }
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        counter -= Time.deltaTime;

        if (counter < 0)
        {
            OnNextState();
        }
        else
            ShutDownGO();
    }

    protected virtual void OnNextState()
    {
        game.SetState<GameManagerState_PlayOn>();
    }


    public override void Leave()
    {
        base.Leave();
    }





    
}
