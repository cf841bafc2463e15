/*
 * Keeps the goalkeeper idle while a corner is taken, then decides whether to go for the ball once
 * it is loose. On the first loose frame it predicts the landing point and either walks there or
 * hands off to automatic defending. After that it hands off when the ball falls low, or clears
 * when the ball comes close.
 */
using UnityEngine;

public class GamePlayerState_GoalKeeper_Corner : GamePlayerState
{
    /// <summary>
    /// Set once the landing point is computed, so the prediction runs only on the first loose frame
    /// of this state.
    /// </summary>
    bool destinyGetit;

    public float sqrDistanceToGoOut = 150;

    Vector3 destiny;

    public string[] forwardAnimations;

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);

        if (player == null)
        {
            player = GetComponentInParent<GamePlayer>();
        }
        if (player.Rb != null)
        {
            player.Rb.velocity = Vector3.zero;
        }

        destinyGetit = false;
        if (player.Mover != null)
        {
			player.SetAnimationMethod(2, 2, player.Mover.SetFacingMovDirection, forwardAnimations, forwardAnimations, forwardAnimations, forwardAnimations);
            player.Mover.MoveFunction = delegate { return Vector3.zero; };
            player.Mover.SetRunning(false);
        }
        player.AddToGround();
        if (player.AnimationDemo != null)
        {
            player.AnimationDemo.GoIdle();
        }
    }

    public override void Leave()
    {
        base.Leave();
    }

    public void Update()
    {

		player.Mover.UpdateAnimation ();
        if (player.manager.Ball.CurrentState is BallState_Loose)
        {
            if (!destinyGetit)
            {
                destinyGetit = true;
                float time = player.manager.Ball.GetTimeToPosition(0);
                destiny = player.manager.Ball.getPositionToTime(time);

                // Goes out only for a landing within sqrt(150), about 12.2 units, that also lies
                // inside the own area.
                if ((player.transform.position - destiny).sqrMagnitude< sqrDistanceToGoOut && player.manager.IsOnArea(destiny, player.CourtSide == -1))
                {
                    player.Mover.MoveFunction = MoveToDestiny;
                }
                else{
                    player.SetState<GamePlayerState_AutoDefenseGoalKeeper>(null);
                }
            }
            else{
				
                // Checked before the distance test, so a ball falling below height 4 always goes
                // to automatic defending first.
                if (player.manager.Ball.Rb.velocity.y <0)
                {
                    if (player.manager.Ball.transform.position.y < 4)
                    {
                        player.SetState<GamePlayerState_AutoDefenseGoalKeeper>(null);
                        return;
                    }
                }
                if ((player.manager.Ball.transform.position - player.transform.position).sqrMagnitude < sqrDistanceToGoOut)
                {
                    player.SetState<GamePlayerState_GoalKeeperClear>( new FSMData("shot")  );
                }
            }
        }
    }

    void FixedUpdate()
    {
        player.Mover.FixedUpdate(1);
    }



    Vector3 MoveToDestiny(){
        return destiny - player.transform.position;
    }


}
