/*
 * Keeps an AI defender alongside one attacker given on entry, moving only through getBlockPoint,
 * which Enter installs on the Mover. FixedUpdate hands back to GamePlayerState_AutoDefense once
 * the ball is no longer dribbled or comes within about 14.1 units (200 squared). Unlike
 * AutoDefense's block, the jitter here is rerolled on every call, and the anchor follows the
 * attacker's z.
 */
using UnityEngine;

public class GamePlayerState_AutoDefenseBlock : GamePlayerState
{
    public float attackDistance = 200;

    protected Vector3 refPivotPoint;

    protected Ball ball;

    public float blockOffset = 2;

    public float blockDistanceInterpolation = 0.8f;

    public float moveBlockOffsetX = 0.3f;
    public float moveBlockOffsetY = 1f;

    public float timeBlockMove = 1.5f;

    float timeCounter = -1;

    public float distanceToRun = 100;

    public float sqrDistanceToEngageAttaker = 300;

    public float tick = 1f;
    public string currentStage = "";


    private bool movingBlock;

    public string[] forwardAnimations;
    public string[] backwardsAnimations;
    public string[] leftAnimations;
    public string[] rightAnimations;
    private GamePlayer closesAttaker;

    float counter;

    /// <summary>
    /// Callers must pass data whose GamePlayerData is the attacker to shadow; getBlockPoint reads
    /// it every call. A player below ground is lifted to y 0 with gravity off.
    /// </summary>
    public override void Enter(FSMData data = null)
    {
        base.Enter(data);

        if (player == null)
        {
            player = GetComponentInParent<GamePlayer>();
            ball = player.manager.Ball;
        }

        if (player.transform.position.y < 0)
        {
            player.SetGravity(false);
            player.transform.position = Vector3.right * player.transform.position.x + Vector3.forward * player.transform.position.z;
        }

        if (player.PlayerInput as Input_Human != null)
            player.SetState<GamePlayerState_PlayerControlled>();
        else
            player.AnimationDemo.ModoAtk(false);
        closesAttaker = data.GamePlayerData;
        AnimationMethod();

        player.Mover.MoveFunction = getBlockPoint;


    }

    protected virtual void AnimationMethod()
    {

        player.SetAnimationMethod(
            (int)AnimationRoles.ATTACKER,
            (int)RunningSetter.BALL,
            player.Mover.SetFacingBall,
            forwardAnimations,
            backwardsAnimations,
            leftAnimations,
            rightAnimations);
    }

    public override void Leave()
    {
        base.Leave();
        player.ResetMover();
    }

    protected virtual void Update()
    {
        player.RechargeStamina();
        player.Mover.UpdateAnimation();
    }

    protected virtual void FixedUpdate()
    {
        player.Mover.FixedUpdate(1f);

        float sqrDistanceToBall = (ball.transform.position - player.transform.position).sqrMagnitude;
        // Runs beyond 10 units from the ball (100 squared).
        player.Mover.SetRunning(sqrDistanceToBall > distanceToRun);

        if (!(ball.CurrentState as BallState_Dribbling) || sqrDistanceToBall < attackDistance)
        {
            player.SetState<GamePlayerState_AutoDefense>();
            return;
        }
    }

    /// <summary>
    /// A random 0 to timeBlockMove timer toggles movingBlock, with a zero step on each toggle. The
    /// player moves while movingBlock holds or the attacker is more than 1.5 units away in z;
    /// moveBlockOffsetY jitters z. The anchor is (InitialDefPosition.x, attacker z); e.g. with
    /// anchor x 0, attacker x 10, CourtSide 1 and no jitter, target x 8 lerps to 6.4.
    /// </summary>
    protected virtual Vector3 getBlockPoint()
    {
        timeCounter -= Time.deltaTime;

        if (timeCounter <= 0)
        {
            ResetTimer();
            movingBlock = !movingBlock;
            return Vector3.zero;
        }

        if (timeCounter > 0 && movingBlock || Mathf.Abs(closesAttaker.transform.position.z - player.transform.position.z) > 1.5f)
        {
            Vector3 targetPosition = (player.CourtSide * -1 * blockOffset + closesAttaker.transform.position.x + Random.Range(-moveBlockOffsetX, moveBlockOffsetX)) * Vector3.right
                            + (closesAttaker.transform.position.z + Random.Range(-moveBlockOffsetY, moveBlockOffsetY)) * Vector3.forward;

            Vector3 georef = Vector3.Lerp(player.InitialDefPosition.x * Vector3.right + closesAttaker.transform.position.z * Vector3.forward, targetPosition, blockDistanceInterpolation);

            Vector3 directionToMove = georef - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward);

            if (directionToMove.sqrMagnitude < player.manager.IAStopMovement)
            {
                return Vector3.zero;
            }
            return directionToMove;

        }
        return Vector3.zero;
    }
    private void ResetTimer()
    {
        timeCounter = Random.Range(0, timeBlockMove);
    }
}
