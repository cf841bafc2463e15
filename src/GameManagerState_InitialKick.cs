/*
 * Holds play before the opening kick-off. Enter blocks the centre with middleBarrier, enables
 * player colliders, stops the ball and makes it kinematic, and gives each non-AI team control of
 * its player at index maxPlayer - 1; Leave reverses the barrier, collider and kinematic settings.
 */
using UnityEngine;

public class GameManagerState_InitialKick : GameManagerState
{
    public GameObject middleBarrier;

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);

        game.ResetUINames();

        game.Ball.SetState<BallState_OutOfBounds>(null);


        middleBarrier.SetActive(true);

        game.EnablePlayersColliders(true);

        game.Ball.StopBall();

        // A kinematic body is not moved by physics, so the ball stays put until Leave clears this.
        game.Ball.Rb.isKinematic = true;

        for (int i = 0; i < 2; i++)
        {
            if (!game.IsTeamIA(i))
            {
                GamePlayer p = game.players[i][game.maxPlayer - 1];

                game.SwitchPlayerTo(p, game.GetTeamInputID(i), true, true);

                p.SetState<GamePlayerState_PlayerControlled>();
            }
        }
    }

    /// <summary>
    /// Left empty, so the base Update does not run while this state is active.
    /// </summary>
    protected override void Update()
    {

    }

    public override void Leave()
    {
        base.Leave();

        game.Ball.Rb.isKinematic = false;

        middleBarrier.SetActive(false);

        game.EnablePlayersColliders(false);
    }
}
