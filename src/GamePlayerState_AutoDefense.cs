/*
 * Steers an AI player whose team is defending. Update does the deciding: on a random timer it
 * rerolls a walk jitter and picks an attacker to mark. Each frame it then chooses between chasing
 * the dribbler, tackling or pushing, blocking, running to the ball, or heading for a waypoint.
 * Movement choices are made by assigning getBlockPoint, getBallDirection or getWaipointDirection
 * to Mover.MoveFunction, which FixedUpdate advances. getBlockPoint hands control back to the
 * waypoint itself when its timer ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePlayerState_AutoDefense : GamePlayerState {

    /// <summary>
    /// These are squared distances: chaseDistance is about 31.6 units, attackDistance about 14.1
    /// and ballDistanceToLooseBall 10.
    /// </summary>
    public float chaseDistance = 1000;
    public float attackDistance = 200;
    public float ballDistanceToLooseBall = 100;


    private float checkTime = 1;

    /// <summary>
    /// Lerp weights toward the ball. x uses interpolationX, or interpolationXAfterBall while
    /// IsBeforeBall holds, with Defender variants for defenders; z always uses interpolationZ.
    /// </summary>
    public float interpolationXAfterBall = .57f;
    public float interpolationX = .25f;
    public float interpolationZ = .25f;

    public float interpolationXAfterBallDefender = .57f;
    public float interpolationXDefender = .25f;

    /// <summary>
    /// Mark point: the attacker search centres on it, and getWaipointDirection moves it.
    /// </summary>
    private Vector3 refPoint = Vector3.zero;
    protected Vector3 refPivotPoint;
    protected float distanceSqrToNode = 350;

    /// <summary>
    /// Lower bound of the retarget interval; each interval falls between it and it plus tick.
    /// </summary>
    private float newNodePositionTime = 1.5f;

    private bool ia;

    private float interpolationAux;

    private float counter;

    public float InterpolationXAfterBall
    {
        get
        {
            if (player.IsDefender)
                return interpolationXAfterBallDefender;
            return interpolationXAfterBall;
        }
    }

    public float InterpolationX
    {
        get
        {
            if (player.IsDefender)
                return interpolationXDefender;
            return interpolationX;
        }
    }

    public float blockOffset = 2;
    /// <summary>
    /// Compared with a squared distance. Enter swaps in blockDistanceDefense for defenders.
    /// </summary>
    public float blockDistance = 70;
    public float blockDistanceDefense = 70;
    public float attackVariationTime = 2;

    protected Vector3 prevBallPos = Vector3.zero;

    protected Ball ball;

    public float blockDistanceInterpolation = 0.8f;
    /// <summary>
    /// Jitter is drawn from minus half the range up to the full range, e.g. −1.5 to 3 for 3, so it
    /// leans positive.
    /// </summary>
    public float walkingRandomRange = 3;
    public float moveBlockOffsetX = 0.3f;
    public float moveBlockOffsetZ = 1f;

    public float timeBlockMove = 1.5f;

    float timeCounter = -1;

    public float distanceToRun = 300;
    public float sqrDistToDodgeTeammates = 70;

    /// <summary>
    /// Compared with the squared length of the doubled offset to the marked attacker.
    /// </summary>
    public float markDistance = 6;
    public float sqrDistanceToEngageAttaker = 300;

    public float tick = 1f;
    public string currentStage = "";

    /// <summary>
    /// Allows tackling, pushing, sliding and chasing. Enter clears it on non-AI teams for every
    /// player except Iidd 0.
    /// </summary>
    public bool attack;

    /// <summary>
    /// Seconds waited after reaching the waypoint before following a moved one.
    /// </summary>
    protected float reactionToMoveTime = .6f;

    private float attackTimeCounter;

    List<GamePlayer> teammateList = new List<GamePlayer>();

    private bool movingBlock;

    private float randomWalkX;
    private float randomWalkZ;

    public string[] forwardAnimations;
    public string[] backwardsAnimations;
    public string[] leftAnimations;
    public string[] rightAnimations;
    private bool iaLooseShot;

    /// <summary>
    /// One chase delay per difficulty, indexed by the difficulty's integer value.
    /// </summary>
    public float[] chaseTick = new float[3];
    protected GamePlayer closesAttaker;
    float chaseTickCounter;
    private float blockRandomX;
    private float blockRandomZ;
    protected float counterToReactionMove;

    /// <summary>
    /// Binds player and ball on the first entry, lifts a player below ground to y 0 with gravity
    /// off, and anchors pivot and mark point at InitialDefPosition.
    /// </summary>
    public override void Enter(FSMData data = null)
    {

        base.Enter(data);

        if (player == null)
        {
            player = GetComponentInParent<GamePlayer>();
            ball = player.manager.Ball;
        }
        ia = player.manager.IsTeamIA(player.GetTeam());
        if (player.transform.position.y < 0)
        {
            player.SetGravity(false);
            player.transform.position = Vector3.right * player.transform.position.x + Vector3.forward * player.transform.position.z;
        }

        player.enableAreaColliders(true);

        if (player.PlayerInput as Input_Human != null)
            player.SetState<GamePlayerState_PlayerControlled>();
        else
        {
            player.AnimationDemo.ModoAtk(false);
            RenewAttackTime();
        }

        if (player.Iidd != 0 && !player.manager.IsTeamIA(player.GetTeam()))
            attack = false;


        AnimationMethod();

        refPivotPoint = player.InitialDefPosition;
        refPoint = player.InitialDefPosition;
        if (player.IsDefender)
            blockDistance = blockDistanceDefense;


        // The threshold here is easy, not medium as in the attacker state.
        if (ia && Singleton<matchData>.Instance.difficulty > matchData.Difficulty.easy)
            iaLooseShot = true;
        else
            iaLooseShot = false;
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

        counter -= Time.deltaTime;
        if (counter < 0f)
        {
            // With the defaults, the next retarget comes 1.5 to 2.5 seconds later.
            counter = Random.Range(newNodePositionTime, newNodePositionTime + tick);
            randomWalkX = Random.Range(-walkingRandomRange * .5f, walkingRandomRange);
            randomWalkZ = Random.Range(-walkingRandomRange * .5f, walkingRandomRange);

            // Searches for the opponent nearest the mark point, not nearest the player.
            closesAttaker = player.manager.GetClosetPlayerToPoint((player.GetTeam() + 1) % 2, refPoint,
                                                                        forbidden: null,
                                                                        forbidden2: null,
                                                                        true);

            player.manager.GetClosetPlayersToPoint(player.transform.position, player.GetTeam(), player.GetTeam() == 0,
                                                    20 * player.CourtSide, sqrDistToDodgeTeammates, ref teammateList);

            // The attacker is dropped when more than about 17.3 units from refPoint, or when this
            // player is not the teammate nearest to them (players[team][0] left out), or when they
            // are in GamePlayerState_Lateral.
            if ((closesAttaker.transform.position - refPoint).sqrMagnitude > sqrDistanceToEngageAttaker

                || player.manager.GetClosetPlayerToPoint(player.GetTeam(), closesAttaker.transform.position,
                player.manager.players[player.GetTeam()][0],
                forbidden2: null,
                true) != player || closesAttaker.CurrentState as GamePlayerState_Lateral)
                closesAttaker = null;
        }

        float sqrDistanceToBall = (ball.transform.position - player.transform.position).sqrMagnitude;
        // Runs beyond about 17.3 units from the ball; later branches may override this.
        player.Mover.SetRunning(sqrDistanceToBall > distanceToRun);
        chaseTickCounter -= Time.fixedDeltaTime;
        // Chasing starts only from a block, with attack set, a dribbled ball within about 31.6
        // units, and the difficulty delay expired.
        if (chaseTickCounter < 0 && attack && player.Mover.MoveFunction == getBlockPoint && sqrDistanceToBall < chaseDistance && ball.CurrentState as BallState_Dribbling)
        {
            FSMData f = new FSMData();
            f.GamePlayerData = ball.Dribbler;
            f.BoolData = attack;
            player.SetState<GamePlayerState_Chase>(f);
        }
        else if (sqrDistanceToBall < attackDistance && ball.Dribbler != null)
        {
            // iiidd is only evaluated after attackTimeCounter expires. It lets a non-Iidd-0 player
            // inside IsOnArea engage even with attack off, but rules out pushes and slide tackles.
            // With attack set and the timer still running, nothing changes this frame.
            bool iiidd = false;
            attackTimeCounter -= Time.deltaTime;
            if (attackTimeCounter < 0)
            {
                if (player.Iidd != 0)
                {
                    iiidd = player.manager.IsOnArea(player.transform.position, player.GetTeam() == 0 ? false : true, true);
                }
                else
                {
                    iiidd = false;
                }

            }

            if (attack || iiidd)
            {
                if (attackTimeCounter < 0)
                {

                    // Under about 2.3 units the player faces the dribbler. Otherwise it aims ahead
                    // along the dribbler's facing by 5·clamp01(speed²/70); e.g. squared speed 35
                    // leads by 2.5 units.
                    if (sqrDistanceToBall < 5.5f)
                    {
                        player.FacingDirection = ball.Dribbler.transform.position - player.transform.position;
                    }
                    else
                    {
                        player.FacingDirection = (ball.Dribbler.transform.position + ball.Dribbler.modelTransform.forward * 
                                                    Mathf.Clamp01(ball.Dribbler.Rb.velocity.sqrMagnitude / 70f) * 5f) - player.transform.position;
                    }
                    player.FacingDirection = (player.FacingDirection.x * Vector3.right + player.FacingDirection.z * Vector3.forward).normalized;
                    // Attack attempts come at most once per random 0 to attackVariationTime
                    // seconds.
                    RenewAttackTime();

                    if (sqrDistanceToBall < player.iaDefenseShortAttackDistance)
                    {
                        // A push happens with chance iaDefensePushOrTackle and needs stamina above
                        // pushHitStamina; otherwise a standing tackle.
                        if (Random.Range(0f, 1f) < player.iaDefensePushOrTackle && (player.StaminaMeter > player.pushHitStamina) && !iiidd)
                            player.TryToPushHit();
                        else
                            player.SetState<GamePlayerState_Tackle>();

                    }
                    else if (sqrDistanceToBall < player.iaDefenseSlideTackleDistance && !iiidd)
                    {
                        player.SetState<GamePlayerState_SlideTackling>();
                    }
                    else if (player.IsDefender)
                    {
                        // Out of tackle reach, defenders chase instead.
                        FSMData f = new FSMData();
                        f.GamePlayerData = ball.Dribbler;
                        f.BoolData = attack;
                        player.SetState<GamePlayerState_Chase>(f);

                    }
                }
            }
            else
            {
                // With neither attack nor iiidd, the player only shadows the carrier.
                TryToBlock();

            }
        }
        else
        {
            bool handled = false;
            // Blocks when not already heading for the ball, the ball is dribbled within a
            // threshold jittered by randomWalkX, and the ball lies within about 49 degrees of
            // CourtSide (dot above 0.65).
            if (player.Mover.MoveFunction != getBallDirection && sqrDistanceToBall < blockDistance + randomWalkX && ball.CurrentState as BallState_Dribbling)
            {
                if (Vector3.Dot(Vector3.right * player.CourtSide, (ball.transform.position - player.transform.position).normalized) > .65f)
                {
                    TryToBlock();
                    handled = true;
                }
            }
            // Runs for the ball when it is near the pivot, or loose within 10 units, but only as
            // the team's nearest player to it.
            if (!handled && ((ball.transform.position - refPivotPoint).sqrMagnitude < chaseDistance || ball.CurrentState as BallState_Loose && sqrDistanceToBall < ballDistanceToLooseBall))
            {

                if (player.manager.GetClosetPlayerToPoint(player.GetTeam(), player.manager.Ball.transform.position, forbidden: null, forbidden2: null, true) == player)
                {
                    player.Mover.SetRunning(true);
                    player.Mover.MoveFunction = getBallDirection;
                    currentStage = "run towards ball";
                    CheckClearBall();
                    handled = true;
                }

            }

            // An active block continues; getBlockPoint returns to the waypoint on its own.
            if (!handled && player.Mover.MoveFunction != getBlockPoint)
            {
                GoToWaypoint();
            }
        }
        // Refilled only after running out, so each delay follows the current difficulty.
        if (chaseTickCounter < 0)
            chaseTickCounter = chaseTick[(int)Singleton<matchData>.Instance.difficulty];
    }

    private void RenewAttackTime()
    {
        attackTimeCounter = Random.Range(0f, attackVariationTime);
    }

    protected virtual void FixedUpdate()
    {
        player.Mover.FixedUpdate(1f);

    }

    /// <summary>
    /// The shot zone matches the attacker's, but the near-goal test also needs ball height under
    /// 0.7 because &amp;&amp; binds tighter than ||. Otherwise, when the marked attacker is within
    /// about 17.3 units, the player passes to its nearest teammate other than itself and
    /// players[team][0], using its current model facing.
    /// </summary>
    protected virtual void CheckClearBall()
    {
        if(iaLooseShot && ball.CurrentState as BallState_Loose)
        {
            if (Mathf.Abs(ball.transform.position.x - player.getGoalPoint().x) < 26 && ball.transform.position.y < .7f
                        || Mathf.Abs(ball.transform.position.x + player.getGoalPoint().x) < 10)
            {
                FSMData f = new FSMData("shot");
                f.BoolData = false;
                player.SetState<GamePlayerState_LooseBallStrike>(f);
            }
            else
            {
                if (closesAttaker != null)
                {
                    if ((player.transform.position - closesAttaker.transform.position).sqrMagnitude<300)
                    {
                        FSMData f = new FSMData();
                        f.GamePlayerData = player.manager.GetClosetPlayerToPoint(player.GetTeam(), player.transform.position, player, player.manager.players[player.GetTeam()][0]);
                        player.FacingDirection = player.modelTransform.forward;
                        f.StringData = "pass";
                        player.SetState<GamePlayerState_Passing>(f);
                    }
                }
            }
        }
    }

    void TryToBlock()
    {
        // Only the team's nearest player to the ball takes the block, walking.
        if (player.manager.GetClosetPlayerToPoint(player.GetTeam(), player.manager.Ball.transform.position).gameObject == player.gameObject)
        {
            player.Mover.SetRunning(false);
            player.Mover.MoveFunction = getBlockPoint;
            currentStage = "blocking Point";
        }
    }



    protected virtual void GoToWaypoint()
    {
        player.Mover.MoveFunction = getWaipointDirection;
        currentStage = "go to waypoint";
    }

    protected virtual Vector3 getBallDirection()
    {
        return ball.transform.position.x * Vector3.right + ball.transform.position.z * Vector3.forward
                                    - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward);
    }

    /// <summary>
    /// Keeps only the z part of the flat offset to the ball, so movement runs purely along z.
    /// </summary>
    protected virtual Vector3 getBallDirectionZ()
    {
        Vector3 directionToMove = ball.transform.position.x * Vector3.right + ball.transform.position.z * Vector3.forward
                                        - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward);
        directionToMove = new Vector3(0, directionToMove.y, directionToMove.z);
        return directionToMove;
    }

    /// <summary>
    /// When marking, the doubled offset makes the player stop once closer than about 1.22 units
    /// (4·d² &lt; 6). Otherwise it heads for refPoint; e.g. with pivot x 0, ball x 20 and no
    /// jitter, refPoint x is 5, or 11.4 while IsBeforeBall holds.
    /// </summary>
    protected virtual Vector3 getWaipointDirection()
    {
        Vector3 directionToMove;
        if (closesAttaker != null)
        {
            directionToMove = (closesAttaker.transform.position - player.transform.position) * 2;
            if (directionToMove.sqrMagnitude < markDistance)
                return Vector3.zero;
        }
        else if (counter > 0f)
        {
            interpolationAux = InterpolationX;

            bool xIisBeforeBall = player.IsBeforeBall();
            if (xIisBeforeBall)
            {
                interpolationAux = InterpolationXAfterBall;
            }

            player.Mover.SetRunning(xIisBeforeBall);

            refPoint = Vector3.Lerp((refPivotPoint.x + randomWalkX) * Vector3.right, (ball.transform.position.x + randomWalkX) * Vector3.right, interpolationAux) +
                                    Vector3.Lerp((refPivotPoint.z + randomWalkZ) * Vector3.forward, (ball.transform.position.z + randomWalkZ) * Vector3.forward, interpolationZ);
            directionToMove = refPoint - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward);

            // This distance test decides the final running flag for the call.
            player.Mover.SetRunning((refPoint - player.transform.position).sqrMagnitude > 200);


            // Each nearby teammate adds its offset to refPoint to the move.
            foreach (GamePlayer mate in teammateList)
            {
                directionToMove += refPoint - mate.transform.position;
            }


            counterToReactionMove -= Time.fixedDeltaTime;
            // While the combined move is under about 0.71 units, the reaction timer restarts, so a
            // moved refPoint is only followed after reactionToMoveTime.
            if (directionToMove.sqrMagnitude < .5)
            {
                counterToReactionMove = reactionToMoveTime;
            }
            if (counterToReactionMove > 0)
                return Vector3.zero;
        }
        else
        {
            directionToMove = Vector3.zero;

        }
        return directionToMove;
    }

    /// <summary>
    /// Each timer period (3 to 4.5 seconds with defaults) toggles movingBlock, rerolls the jitter
    /// and hands back to the waypoint with a zero step. Otherwise it moves while movingBlock holds
    /// or the ball is more than 1.5 units away in z. E.g. with CourtSide 1, ball x 10, no jitter
    /// and pivot x 0: target x is 8, and Lerp 0.8 gives 6.4.
    /// </summary>
    protected virtual Vector3 getBlockPoint()
    {
        timeCounter -= Time.deltaTime;

        if (timeCounter <= 0)
        {
            ResetTimer();
            movingBlock = !movingBlock;
            blockRandomX = Random.Range(-moveBlockOffsetX, moveBlockOffsetX);
            blockRandomZ = Random.Range(-moveBlockOffsetZ, moveBlockOffsetZ);
            GoToWaypoint();

            return Vector3.zero;
        }

        if (timeCounter > 0 && movingBlock || Mathf.Abs(ball.transform.position.z - player.transform.position.z)>1.5f)
        {
            Vector3 targetPosition = (player.CourtSide * -1 * blockOffset + ball.transform.position.x  + blockRandomX) * Vector3.right
                            + (ball.transform.position.z + blockRandomZ) * Vector3.forward;

            Vector3 georef = Vector3.Lerp(refPivotPoint, targetPosition, blockDistanceInterpolation);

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
        timeCounter = Random.Range(3f, timeBlockMove + 3);
    }
}
