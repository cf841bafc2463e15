/*
 * Holds the carrier in a sharp-turn animation. Enter resets movement and starts the turn with
 * input-driven steering, and Update keeps reading direction and run input. FixedUpdate moves at
 * speedMultiplier 0.05 until AnimationDemo reports the turn finished, then applies the 180 and
 * returns to Dribbling.
 */
using UnityEngine;

public class GamePlayerState_DribblingSharpTurn : GamePlayerState
{
    public float speedMultiplier = 0.05f;

    private Ball ball;
    private bool isMoving;

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        if (player == null)
            player = GetComponentInParent<GamePlayer>();
        ball = player.manager.Ball;
        isMoving = false;
        player.AnimationDemo.ResetMovement();
        player.Mover.UpdateRunning(false);
        player.AnimationDemo.SetTurningSharp();
        player.Mover.MoveFunction = player.Mover.InputMove;
    }

    public override bool CanBeSwitchTo()
    {
        return false;
    }

    public override void Leave()
    {
        base.Leave();
    }

    void Update()
    {
        player.Mover.UpdateMovDir();
        player.PlayerRunInput();
    }

    void FixedUpdate()
    {
        if (!player.AnimationDemo.IsTurning())
        {
            player.AnimationDemo.apply180();
            if (player.Iidd == 0)
            {
                player.SetState<GamePlayerState_Dribbling>();
            }
            else
            {
                player.SetState<GamePlayerState_Dribbling>();
            }

        }
        // This still runs on the frame the state is switched.
        player.Mover.FixedUpdate(speedMultiplier);
    }
}
