/*
 * Runs a player toward the ball's ground position for a limited time, then picks the next state.
 * Enter sets the duration, installs getBallDirection as the move function and sets running
 * animations. Update counts down and ends the run on timeout, or once the ball has gone loose
 * during the state and then stopped being loose. Leave restores the mover's InputMove, and
 * subclasses reuse this loop by overriding getBallDirection, Update or GoNextState.
 */
using UnityEngine;

public class GamePlayerState_GoToBallAWhile : GamePlayerState {
    [DebuggableFloat("[PLAYER]AutoTime after pass", 0, 50, 0.1f)]
    public float autoTime = 1;

    protected Ball ball;

    protected float currentTime;

    private bool firstStateLoose;
    public string[] forwardAnimations;
    private bool ia;
    private bool looseAlready;

    public override void Enter(FSMData data = null) {
        base.Enter(data);

        if (player == null) {
            player = GetComponentInParent<GamePlayer>();
        }
        looseAlready = false;
        ia = player.manager.IsTeamIA(player.GetTeam());
        ball = player.manager.Ball;
        player.Mover.MoveFunction = getBallDirection;
        // FloatData can only extend the run: with autoTime 1, data 0.5 gives 1 and data 3 gives 3.
        if (data != null && autoTime < data.FloatData) {
            currentTime = data.FloatData;
        } else {
            currentTime = autoTime;
        }
        firstStateLoose = player.manager.Ball.CurrentState is BallState_Loose;
        player.SetAnimationMethod((int)SetAnimationForwardBackward, (int)SetAnimationRightLeft, player.Mover.SetFacingMovDirection, forwardAnimations, forwardAnimations, forwardAnimations, forwardAnimations);
    }

    public override void Leave() {
        base.Leave();
        player.Mover.MoveFunction = player.Mover.InputMove;
    }

    protected virtual void Update() {
        currentTime -= Time.deltaTime;
        player.Mover.SetRunning(true);
        player.Mover.UpdateAnimation();
        // looseAlready latches, so a ball that goes loose and is then picked up ends the run
        // early.
        if (!looseAlready && ball.CurrentState is BallState_Loose) {
            looseAlready = true;
        }
        if (currentTime <= 0 || (looseAlready && !(ball.CurrentState is BallState_Loose))) {
            if (ia) {
                // For AI teams, a ball above head height leads to a shot when the player is inside
                // the area that IsOnArea checks for this court side, and otherwise to waiting for
                // the air ball.
                if (player.manager.Ball.transform.position.y > player.playerHeight) {
                    if (player.manager.IsOnArea(player.transform.position, player.CourtSide == 1, false)) {
                        player.SetState<GamePlayerState_Shooting>(new FSMData("shot"));
                    } else {
                        player.SetState<GamePlayerState_WaitAirBall>(new FSMData(Vector3.zero));
                    }
                } else {
                    GoNextState();
                }
            } else {
                GoNextState();
            }
        }
    }

    protected virtual void GoNextState() {
        // A team that is not AI goes to player control only if its input is Input_Human; otherwise
        // it falls back to Auto.
        if (SimpleGameManager.Instance.IsTeamIA(player.GetTeam())) {
            player.SetState<GamePlayerState_Auto>();
        } else {
            if (player.PlayerInput is Input_Human) {
                player.SetState<GamePlayerState_PlayerControlled>();
            } else {
                player.SetState<GamePlayerState_Auto>();
            }
        }
    }


    protected virtual Vector3 getBallDirection() {
        // Both positions are flattened to y = 0, so the run ignores the ball's height.
        return ball.transform.position.x * Vector3.right + ball.transform.position.z * Vector3.forward - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward);
    }
    protected virtual void FixedUpdate() {
        player.Mover.FixedUpdate(1);
    }
}
