/*
 * Goalkeeper behaviour while facing a penalty. Entry freezes the keeper in the defensive idle,
 * swaps area colliders for block colliders, and picks an AI or human per-tick handler, which
 * FixedUpdate runs after turning the keeper toward the origin. Each handler moves to the
 * penalty-saving state with a dive direction once the ball's x velocity opposes CourtSide by more
 * than 0.1. The first ball trigger either catches a slow ball, choosing a grab clip by height, or
 * plays a chest clear for a fast one.
 */
using UnityEngine;

public class GamePlayerState_PenaltyDefense : GamePlayerState
{
    public float throwSqrDistance = 150;
    public float zRadius = 3;
    public float throwSqrMagnitud = 900;
    public float dotToSave = 0.78f;
    public float speedToSave = 0.3f;
    /// <summary>
    /// Ball x speed below which a touch counts as a catch rather than a chest clear.
    /// </summary>
    public float catchSpeed = 50;

    private float ballZDestiny;
    protected Ball ball;
    private bool catchBall;
    private System.Action onUpdate;

    /// <summary>
    /// Limits the trigger reaction to the first ball contact after each entry.
    /// </summary>
    private bool alreadyHit;

    public GamePlayerState_PenaltyDefense()
    {
    }


    public override void Enter(FSMData data = null)
    {
        base.Enter(data);

        alreadyHit = false;
        ball = SimpleGameManager.Instance.Ball;

        if (player == null)
        {
            // Falls back to the parent GamePlayer when player has not been set.
            player = this.GetComponentInParent<GamePlayer>();
        }

        player.Mover.SetRunning(false);
        player.Mover.MoveFunction = () => { return Vector3.zero; };
        player.Mover.SetAnimationMethod(-1);
        player.AnimationDemo.GoIdle();
        player.AnimationDemo.Animator.CrossFade("def idle", 0f);

        if (SimpleGameManager.Instance.IsTeamIA(player.GetTeam()))
        {
            onUpdate = OnIAUpdate;
        }
        else
        {
            // A human keeper takes the team's first input ID.
            player.manager.SwitchPlayerTo(player, player.manager.GetTeamInputID(player.GetTeam(), 0), false, true);
            onUpdate = OnHumanUpdate;
        }

        player.enableAreaColliders(false);
        player.enableBlockColliders(true);

        // Reset so that a human who never touches the stick dives with a zero direction.
        savingDirection = Vector3.zero;
    }

    public override void OnPlayerTriggerEnter(Collider other)
    {
        if (!alreadyHit)
        {
            if (other.gameObject.tag == "Ball")
            {
                alreadyHit = true;
                SimpleGameManager.Instance.Ball.LastPlayerTouched = player;
                Debug.Log("BALL X SPEED " + Mathf.Abs(SimpleGameManager.Instance.Ball.Rb.velocity.x));
                if (Mathf.Abs(SimpleGameManager.Instance.Ball.Rb.velocity.x) < catchSpeed)
                {
                    Debug.Log("catch true ");
                    // Grab clips follow height bands against player height: below 20% grabs down,
                    // 20% to 90% grabs middle, and above that grabs top. For example, a height of
                    // 2 gives cut-offs at 0.4 and 1.8.
                    if (SimpleGameManager.Instance.Ball.transform.position.y < player.playerHeight * 0.9f)
                    {
                        if (SimpleGameManager.Instance.Ball.transform.position.y < player.playerHeight * 0.2f)
                        {
                            player.AnimationDemo.ForceAnimation("HandGrabDown");
                        }
                        else
                        {
                            player.AnimationDemo.ForceAnimation("HandGrabMiddle");
                        }
                    }
                    else
                    {
                        player.AnimationDemo.ForceAnimation("HandGrabTop");
                    }

                    catchBall = true;
                    waitAnimation();
                }
                else
                {
                    // The clear clip is only forced when it is not already playing on layer 0. The
                    // wait state is then entered with empty data.
                    if (player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).IsName("clear chest ball") == false)
                    {
                        Debug.Log("CLEAR CHEST BALL");
                        player.AnimationDemo.ForceAnimation("clear chest ball");
                        FSMData waitForAnim = new FSMData();
                        player.SetState<GamePlayerState_WaitAnimation>(waitForAnim);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stops the keeper, makes the ball kinematic and puts the ball into dribbling with this
    /// keeper. The wait state's action later moves the keeper to the grabbing state.
    /// </summary>
    private void waitAnimation()
    {
        player.Rb.velocity = Vector3.zero;
        ball.Rb.isKinematic = true;

        FSMData data = new FSMData(player);

        data.BoolData = true;
        SimpleGameManager.Instance.Ball.SetState<BallState_Dribbling>(data);
        data.ActionData = () => { player.SetState<GamePlayerState_GoalKeeperGrabbing>(); };
        data.StringData = "receive";
        player.SetState<GamePlayerState_WaitAnimation>(data);
    }

    public override void Leave()
    {
        base.Leave();
        player.enableBlockColliders(false);
    }

    Vector3 savingDirection;

    protected void FixedUpdate()
    {
        player.LookAtPoint(Vector3.zero);
        onUpdate();
    }

    /// <summary>
    /// Projects the ball's straight path in the x-z plane with slope M = vz/vx and intercept B.
    /// Example: a ball at (10, 2) moving (-5, 1) gives M = -0.2 and B = 4, so at x = 0 it returns
    /// 4.
    /// </summary>
    private float GetBallZ(float xx)
    {
        float M = ball.Rb.velocity.z / ball.Rb.velocity.x;
        float B = ball.transform.position.z - M * ball.transform.position.x;
        return xx * M + B;
    }

    protected Vector3 getBallDirectionUp()
    {
        return player.InitialDefPosition.x * Vector3.right + ballZDestiny * Vector3.forward - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward);
    }

    public void OnHumanUpdate()
    {
        player.Rb.velocity = Vector3.zero;
        if (player.PlayerInput.GetAxis("Move Horizontal") != 0f || player.PlayerInput.GetAxis("Move Vertical") != 0f)
        {
            // Horizontal stick becomes a vertical component signed by CourtSide (horizontal 1 with
            // CourtSide 1 gives up). Vertical stick is clamped to 0..1, so only upward stick adds
            // a leftward part. The last non-zero reading is kept for the dive.
            savingDirection = Vector3.down * player.PlayerInput.GetAxis("Move Horizontal") * player.CourtSide * -1f +
                Vector3.left * Mathf.Clamp01(player.PlayerInput.GetAxis("Move Vertical"));
        }

        if (ball.Rb.velocity.x * player.CourtSide < -0.1f)
        {
            player.SetState<GamePlayerState_SavingPenalties>(new FSMData(savingDirection));
        }
    }

    public void OnIAUpdate()
    {
        player.Rb.velocity = Vector3.zero;
        // The AI also waits for the ball to be loose, then dives in a random direction with x and
        // y each in -1 to 1.
        if (ball.Rb.velocity.x * player.CourtSide < -0.1f && ball.CurrentState is BallState_Loose)
        {
            player.SetState<GamePlayerState_SavingPenalties>(new FSMData((Vector3.right * Random.Range(-1f, 1f) + Vector3.up * Random.Range(-1f, 1f))));
        }
    }
}
