/*
 * Steers an AI attacking player who is not dribbling. Enter sends the dribbler to dribbling and a
 * human-driven player to player control; otherwise the Mover calls getWaipointDirection. Update
 * rescans once per tick for the nearest opponent and nearby teammates, and it switches to defense
 * when this team defends. FixedUpdate swaps the Mover's direction function between chasing a loose
 * ball and the waypoint. Both direction functions subtract GetDodgeTeammatesVector, which reads
 * the allysList that Update fills, so teammates spread apart.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePlayerState_AutoAttack : GamePlayerState
{

    /// <summary>
    /// When false, getBallDirection never asks the Mover to run.
    /// </summary>
    protected bool allowRun = true;
    /// <summary>
    /// Flips each time runCounter runs out, so evading the marker and holding position take turns.
    /// </summary>
    private bool stayMarked;

    /// <summary>
    /// Waypoint anchor: getWaipointDirection keeps its z and pulls its x toward the ball's x by
    /// Interpolation.
    /// </summary>
    protected Vector3 refPivotPoint;

    private Ball ball;

    /// <summary>
    /// Upper bounds, in seconds, of the random evade and hold phases. stayChance is the chance that
    /// a hold stands fully still instead of drifting.
    /// </summary>
    public float evadeMaxTime = 3.1f;
    public float stayChance = .3f;
    public float stayMaxTime = 6;
    /// <summary>
    /// Scales a short evade vector: with 3, its squared length grows nine times.
    /// </summary>
    public float runStrenght = 3;

    /// <summary>
    /// A squared distance, so 300 is about 17.3 units. It is used both for the evade boost and for
    /// running to the ball.
    /// </summary>
    public float distanceToRun = 300f;

    public float interpolation = 0.8f;

    public float interpolationDefender = 0.8f;

    public float Interpolation
    {
        get
        {
            if (player.IsDefender)
                return interpolationDefender;
            return interpolation;
        }
    }

    /// <summary>
    /// Squared radius within which teammates are gathered for dodging.
    /// </summary>
    public float sqrDistToDodgeTeammates = 130;

    public float zRandomPositionOffset = 20;

    /// <summary>
    /// Seconds left in the current evade or hold phase. It only counts down while a marker is near.
    /// </summary>
    protected float runCounter;

    public string[] forwardAnimations;
    public string[] backwardsAnimations;
    public string[] leftAnimations;
    public string[] rightAnimations;

    /// <summary>
    /// Refilled on each tick by Update and read every physics step by GetDodgeTeammatesVector.
    /// </summary>
    List<GamePlayer> allysList = new List<GamePlayer>();

    /// <summary>
    /// iaLooseShot lets this player strike a nearby loose ball instead of only running to it.
    /// </summary>
    private bool ia;
    private bool iaLooseShot;

    /// <summary>
    /// Binds player and ball on the first entry only, then routes the player. A dribbler goes to
    /// dribbling, a human-driven player to player control, and any other player is steered by
    /// getWaipointDirection.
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
        player.AddToGround();
        if (ball.Dribbler == player)
        {
            player.SetState<GamePlayerState_Dribbling>();
            return;
        }
        else
        {
            if (player.PlayerInput as Input_Human != null)
                player.SetState<GamePlayerState_PlayerControlled>();
            else
            {
                player.Mover.MoveFunction = getWaipointDirection;

                player.AnimationDemo.ModoAtk(true);
            }

            // Only an AI team above medium difficulty strikes loose balls directly; otherwise it
            // just runs to them.
            if (ia && Singleton<matchData>.Instance.difficulty > matchData.Difficulty.medium)
                iaLooseShot = true;
            else
                iaLooseShot = false;

            player.AnimationDemo.GoIdle();
            refPivotPoint = player.InitialAtkPosition;
            AnimationMethod();
            player.AnimationDemo.ForceConnectedAnimation();
            player.enableAreaColliders(true);
        }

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

    /// <summary>
    /// Nearest opponent within sqrDistanceToAvoidDefense, or null. It is refreshed on each tick and
    /// decides whether getWaipointDirection evades.
    /// </summary>
    private GamePlayer closesDefense;

    private float counter;

    /// <summary>
    /// Cooldown for SetRunning(true), counted down every frame.
    /// </summary>
    float runningCounter;

    public float sqrDistanceToAvoidDefense = 300f;
    public float tick = 1f;

    protected virtual void Update()
    {
        runningCounter -= Time.deltaTime;
        player.RechargeStamina();
        player.Mover.UpdateAnimation();
        counter -= Time.deltaTime;
        if (counter < 0f)
        {
            // This is checked only on a tick, so the switch to AutoDefense can lag by up to tick
            // seconds.
            if (IAManager.Instance.currentTeamDefending == player.GetTeam())
            {
                player.SetState<GamePlayerState_AutoDefense>();
                return;
            }
            counter = tick;
            // For teams 0 and 1, (team + 1) % 2 is the other team.
            closesDefense = player.manager.GetClosetPlayerToPoint((player.GetTeam() + 1) % 2, player.transform.position,
                                                                    forbidden: null,
                                                                    forbidden2: null,
                                                                    true);
            // Cleared first so that only this tick's result feeds the dodge vector.
            allysList.Clear();
            player.manager.GetClosetPlayersToPoint(player.transform.position, player.GetTeam(), player.GetTeam() == 0,
                20 * player.CourtSide, sqrDistToDodgeTeammates, ref allysList);
            // Beyond 300 squared (about 17.3 units) the opponent is ignored and evading stops.
            if ((closesDefense.transform.position - player.transform.position).sqrMagnitude > sqrDistanceToAvoidDefense)
                closesDefense = null;
            // The Iidd 0 player is pulled back. Once it is more than about 26.5 units (700
            // squared) from InitialDefPosition, it walks there via GoToPosition and passes along
            // an action that sets GamePlayerState_Auto.
            if (player.Iidd == 0)
            {
                if ((player.transform.position - player.InitialDefPosition).sqrMagnitude > 700f)
                {
                    FSMData f = new FSMData();
                    f.BoolData = true;
                    f.Vector3Data = player.InitialDefPosition;
                    f.ActionData = ()=>
                    {
                        player.SetState<GamePlayerState_Auto>();
                    };
                    f.FloatData = 300f;
                    player.SetState<GamePlayerState_GoToPosition>(f);
                }
            }
        }
    }

    public float sqrDistanceToLook4LooseBall = 300f;
    protected virtual void FixedUpdate()
    {
        player.Mover.FixedUpdate(1f);
        // On a loose ball, the Iidd 0 player leaves for AutoDefenseGoalKeeper before any chase
        // check.
        if (player.Iidd == 0 && ball.CurrentState as BallState_Loose)
        {
            player.SetState<GamePlayerState_AutoDefenseGoalKeeper>();
            return;
        }
        if (ball.CurrentState as BallState_Loose)
        {
            if ((ball.transform.position - player.transform.position).sqrMagnitude < sqrDistanceToLook4LooseBall)
            {
                SetRunning(true);
                player.Mover.MoveFunction = getBallDirection;
                player.Mover.SetFacingBall();
                if (iaLooseShot)
                {
                    // Shoots when the ball's x is within 26 of the goal point's x, or within 10 of
                    // its mirror −x. E.g. with goal x at 50, ball x 30 qualifies (|30 − 50| = 20)
                    // but ball x 20 does not.
                    if (Mathf.Abs(ball.transform.position.x - player.getGoalPoint().x) < 26
                        || Mathf.Abs(ball.transform.position.x + player.getGoalPoint().x) < 10)
                    {
                        FSMData f = new FSMData("shot");
                        f.BoolData = false;
                        player.SetState<GamePlayerState_LooseBallStrike>(f);
                    }
                }
                    // Returns whether or not a shot began, so the chase setup is not undone below.
                    return;
            }
        }        
        // With no nearby loose ball, the player stops running and returns to the waypoint. The
        // Iidd 0 player keeps its facing.
        SetRunning(false);
        player.Mover.MoveFunction = getWaipointDirection;
        if (player.Iidd != 0)
            player.Mover.SetFacingMovDirection();

    }

    protected virtual Vector3 getWaipointDirection()
    {
        // Beyond 65 units along CourtSide, the player heads straight back toward the court origin
        // and everything else is ignored.
        if (player.transform.position.x * player.CourtSide > 65.0f)
        {
            return -(player.transform.position.x * Vector3.right + Vector3.forward * player.transform.position.z).normalized;
        }
        // Target x is pivot.x + Interpolation·(ball.x − pivot.x), and target z is pivot.z. E.g.
        // with pivot x 10, ball x 30 and weight 0.8, the target x is 26.
        Vector3 directionToMove =
                                            Vector3.Lerp(
                                                refPivotPoint, ball.transform.position.x * Vector3.right + refPivotPoint.z * Vector3.forward, Interpolation)
                                                - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward);
        float sqrMag = directionToMove.sqrMagnitude;

        if (closesDefense != null)
        {
            if (runCounter <= 0)
            {
                stayMarked = !stayMarked;
                if (stayMarked)
                {
                    SetRunning(true);
                    // Subtracting the offset to the marker points the move away from them.
                    directionToMove -= closesDefense.transform.position - player.transform.position;
                    sqrMag = directionToMove.sqrMagnitude;
                    // runCounter is only set here. A long evade vector therefore leaves the
                    // counter expired, and the next call flips to holding.
                    if (sqrMag < distanceToRun)
                    {
                        directionToMove *= runStrenght;
                        sqrMag = directionToMove.sqrMagnitude;
                        runCounter = Random.Range(0, evadeMaxTime);
                    }
                }
                else
                { 
                    // With chance 1 − stayChance (0.7 by default), the player drifts along its
                    // current velocity as a half-length vector; otherwise it stands still.
                    if (Random.Range(0f, 1f) > stayChance)
                    {
                        SetRunning(false);
                        runCounter = Random.Range(0, stayMaxTime);
                        directionToMove = player.Rb.velocity.normalized * 0.5f;
                        return directionToMove;
                    }
                    runCounter = Random.Range(0, stayMaxTime);
                    return Vector3.zero;
                }
            }
            else
            {
                // Mid-phase, the player keeps its current velocity. float.MaxValue skips the stop
                // check below.
                runCounter -= Time.deltaTime;
                directionToMove = player.Rb.velocity;
                sqrMag = float.MaxValue;
            }
        }
        else
        {
            SetRunning(false);
        }

        // IAStopMovement is compared with a squared length; below it the player stops.
        if (sqrMag < player.manager.IAStopMovement)
        {
            return Vector3.zero;
        }
        else
        {
            // When moving toward the top or bottom z bound while within 0.1 of it, the z part is
            // dropped so the player slides along the edge.
            if (directionToMove.z > 0 && player.transform.position.z + .1f >
                player.manager.courtBoundsTopRight.transform.position.z 
                ||
                directionToMove.z < 0
                && player.transform.position.z - .1f < player.manager.courtBoundsBottomLeft.transform.position.z
                )
            {
                directionToMove = Vector3.right * directionToMove.x;
            }
        }

        return directionToMove - GetDodgeTeammatesVector();
    }

    /// <summary>
    /// Sums the xz offsets from this player to each listed teammate. E.g. one mate 2 units toward
    /// +x gives (2,0,0), and subtracting it pushes the player toward −x.
    /// </summary>
    public Vector3 GetDodgeTeammatesVector()
    {
        Vector3 outVec = Vector3.zero;
        foreach (GamePlayer mate in allysList)
            outVec += mate.transform.position - player.transform.position;
        return outVec.x * Vector3.right + outVec.z * Vector3.forward;
    }

    protected virtual Vector3 getBallDirection()
    {

        Vector3 directionToMove = ball.transform.position.x * Vector3.right + ball.transform.position.z * Vector3.forward
                                        - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward);

        // The player runs only beyond about 17.3 units (300 squared), and only if allowRun is set.
        SetRunning(directionToMove.sqrMagnitude > distanceToRun && allowRun);

        return directionToMove - GetDodgeTeammatesVector();
    }

    /// <summary>
    /// Turning running on happens at most once per second through runningCounter; turning it off
    /// always goes through.
    /// </summary>
    void SetRunning(bool b)
    {
        if (b)
        {
            if (runningCounter < 0f)
            {
                runningCounter = 1f;
                player.Mover.SetRunning(b);
            }
        }
        else
        {
            player.Mover.SetRunning(b);

        }
    }
}
