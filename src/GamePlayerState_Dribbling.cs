/*
 * Runs ball possession for both human and AI carriers. Enter chooses a movement function for the
 * Mover and a decision callback: humans use input-driven movement and the player's dribble input,
 * while AI carriers steer with IaMove or IaMoveDirectPoint and decide through iaInput. Every
 * frame, Update leaves the state when the ball has another dribbler, runs the decision callback,
 * and turns a sharp reversal against facing into a U-turn state or a forced pass; FixedUpdate
 * advances the Mover. The AI periodically chooses between shooting, passing and lobbing using
 * difficulty-indexed tuning arrays, and each chosen action exits into the Shooting, Passing or
 * Lobbing state.
 */
using DevToDev;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class GamePlayerState_Dribbling : GamePlayerState
{
    public float speedMultiplier = 0.5f;

    protected List<GamePlayer> enemyList = new List<GamePlayer>();

    public float iaDotToLob = 0.77f;
    public float iaOffsetToShoot = 0.5f;
    /// <summary>
    /// Indexed by (int)matchData.Instance.difficulty, as are iaRunningDistanse, iaFrontMoving and
    /// iaShootTimerSpeed, so every difficulty value must map to an existing element.
    /// </summary>
    public float[] iaTickTime = new float[3];
    public float[] iaRunningDistanse;
    public float[] iaFrontMoving;
    public float[] iaShootTimerSpeed = new float[3];
    public float iaCloseSqrDistanceToNotLob = 60;
    public float iaPassChance = 0.3f;
    public float iaDontPassNearSqrRange = 60;
    public float iaDontLobNearSqrRange = 400;
    public float iaAggroDistSqr = 50;
    public float iaOffsetDistanceToPassBackwards = 10;
    public float iaSqrDistanceToPass = 1300;
    public float iaMarkDistToPass = 60;
    public float iaShootingSelfish = 0.5f;
    public float iaLateralCorrection = 10;
    public float iaBackwardsHelperZ = 50;
    [Range(0, 1)]
    public float iaAggroMultiplierVariationChance = 0.15f;

    /// <summary>
    /// Picked in Enter; it stores the chosen target in gp and returns true when that target should
    /// be lobbed rather than passed along the ground.
    /// </summary>
    private System.Func<List<GamePlayer>, bool> decitionPass;
    /// <summary>
    /// Called every Update with false; IAPassCheck replaces it with IAPassOnFront while the carrier
    /// turns toward a pass target.
    /// </summary>
    protected System.Action<bool> decitionAction;

    /// <summary>
    /// Beyond this absolute z, IaMove adds iaLateralCorrection pushing back toward z = 0.
    /// </summary>
    private const float LATERALZ = 36.01f;

    protected Ball ball;
    protected bool isMoving;

    protected Vector3 iaLastMovement;
    private float iaTickCounter;
    private bool selfish;

    private float turnU = -1;
    /// <summary>
    /// Current pass or lob target, shared by iaInput, the pass selectors, IAPassCheck,
    /// IATurnToTeammate, IAPassOnFront, IAPass and IALob.
    /// </summary>
    private GamePlayer gp;
    public float iaShootPassSqrDist = 400;

    private float tempAggroMultiplier = 1;
    public float iaSqrDistanceToShoot = 200;

    private float directCounter;
    private float iaZRef;
    private float zHelper;
    private float iaRandomZRange = 60;
    /// <summary>
    /// Counts down in iaInput; starts from iaShootTimerSpeed for the difficulty and is reset to
    /// 0.14 after each shot attempt, so attempts are spaced out.
    /// </summary>
    private float shootTick = 1;

    /// <summary>
    /// No-op until ActivateEvasion installs a check; iaInput calls it with the number of nearby
    /// opponents kept in enemyList.
    /// </summary>
    private System.Action<int> checkEvasion = (int x) => { };
    public string[] forwardAnimations;
    public string[] leftAnimations;
    public string[] rightAnimations;



    /// <summary>
    /// Set when entering from the U-turn state; a further reversal then forces a pass instead of
    /// another U-turn.
    /// </summary>
    private bool uTurn;

    /// <summary>
    /// Zero means no direction yet, which skips the reversal checks in Update and IaMove.
    /// </summary>
    Vector3 lastDirection = Vector3.zero;

    private float zNodeChangerCounter;
    private float aggroMultiplierVariation = 1;

    /// <summary>
    /// Pass or lob held back by IAPassCheck until IAPassOnFront sees the carrier facing the target.
    /// </summary>
    private System.Action passAction;

    protected bool forcePass;
    private Vector3 iaDirectPoint;

    public override void OnPowerUpSpeed(bool active)
    {
        if (active)
            player.StartPlayerTrail();
        else
            player.StopPlayerTrail();
    }

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        if (player == null)
            player = GetComponentInParent<GamePlayer>();

        // IaChoosePassByRoulette selects weighted-random choice; otherwise the highest-scoring
        // teammate without a close blocker is taken.
        if (player.IaChoosePassByRoulette)
            decitionPass = PassRoulette;
        else
            decitionPass = PassBest;

        // The else pairs with the inner if, so in the tutorial neither trail call runs.
        if (!player.manager.tutorial)
            if (player.manager.PowerUpsManager.IsPowerUpActive<PowerUp_Speed>(player.GetTeam()))
                player.StartPlayerTrail();
            else
                player.StopPlayerTrail();
        uTurn = false;
        zHelper = 1 - Mathf.Clamp01(Mathf.Abs(player.InitialAtkPosition.z) / 60f);

        player.AddToGround();
        ball = player.manager.Ball;
        // Rolled once per possession: with iaShootingSelfish 0.5 about half of entries skip the
        // teammate search near goal.
        selfish = iaShootingSelfish > UnityEngine.Random.Range(0f, 1f);


        shootTick = iaShootTimerSpeed[(int)matchData.Instance.difficulty];

        isMoving = false;

        player.AnimationDemo.OverrideDirection = true;
        player.Mover.SetMovementMethod(1);
        player.AnimationDemo.SetBallPosession(true);
        player.AnimationDemo.TestBall();
        var isiA = player.manager.IsTeamIA(player.GetTeam());

        lastDirection = Vector3.zero;
        if (isiA)
        {
            forcePass = false;
            decitionAction = iaInput;
            // Within 20 units of the goal point (squared 400), the aggro radius used for nearby
            // opponents drops to a quarter.
            if ((player.transform.position - player.getGoalPoint()).sqrMagnitude < 20 * 20)
            {
                tempAggroMultiplier = 0.25f;
            }
            else
            {
                tempAggroMultiplier = 1;
            }

            // After a U-turn the carrier heads for a lane 60 units to one side of its initial z;
            // if the nearest opponent is within about 14.1 units (squared 200), it first runs 8
            // units straight away from them in the xz plane for at most 0.9 s.
            if (player.PreviousState is GamePlayerState_DribblingUTurn)
            {
                uTurn = true;
                SelectInitialZNode();
                var p = player.manager.GetClosetPlayerToPoint(1 - player.GetTeam(), player.transform.position);
                var posP = p.transform.position;
                if ((player.transform.position - posP).sqrMagnitude < 200)
                {
                    posP = posP.x * Vector3.right + posP.z * Vector3.forward;
                    var posMe = player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward;
                    var direct = (posMe - posP).normalized;
                    iaDirectPoint = direct * 8 + posMe;
                    directCounter = 0.9f;
                    player.Mover.MoveFunction = IaMoveDirectPoint;
                    lastDirection = (iaDirectPoint - player.transform.position).normalized;
                }
                else
                {
                    player.Mover.MoveFunction = IaMove;
                }
            }
            else
            {
                // Seeded toward the goal so IaMove's first reversal test has a direction to
                // compare with.
                lastDirection = (player.getGoalPoint() - player.transform.position).normalized;
                SelectZNode();
                player.Mover.MoveFunction = IaMove;
            }
            isiA = true;
        }
        else
        {
            player.Mover.MoveFunction = GetInput;
            if (!player.manager.tutorial)
                decitionAction = player.PlayerDribbleInput;
            else
                decitionAction = player.PlayerDribbleTutorialInput;
            player.manager.SwitchPlayerTo(player, player.manager.GetTeamInputID(player.GetTeam(), 0));
        }
        player.hasball = true;
        player.Mover.UpdateRunning(isiA);
        player.AdjustPosition();
        player.SetAnimationMethod(1, 0, player.Mover.SetFacingDelayedDirection, forwardAnimations, forwardAnimations, leftAnimations, rightAnimations);
        player.manager.ApplyPlayerToUI(player);
    }


    private Vector3 GetInput()
    {
        lastDirection = player.Mover.InputMove();
        return lastDirection;
    }
    private void SelectInitialZNode()
    {
        iaRandomZRange = 60;
        if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
        {
            iaZRef = iaRandomZRange;
        }
        else
        {
            iaZRef = -iaRandomZRange;
        }
        iaZRef += player.InitialAtkPosition.z;
        zNodeChangerCounter = UnityEngine.Random.Range(0.1f, 1.5f);
    }
    private void SelectZNode()
    {
        iaRandomZRange = 60;
        if (Mathf.Abs(player.transform.position.x) > 40)
            iaRandomZRange = 20;
        iaZRef = UnityEngine.Random.Range(-iaRandomZRange, iaRandomZRange);
        iaZRef += player.InitialAtkPosition.z;
        zNodeChangerCounter = UnityEngine.Random.Range(1f, 3f);
    }

    public void SetNewDecitionAction(Action<bool> des)
    {
        decitionAction = des;
    }

    public override void Leave()
    {
        // Undoes Enter's possession setup: ball flag, direction override, movement method, ball
        // possession animation and trail.
        base.Leave();
        player.hasball = false;
        player.AnimationDemo.OverrideDirection = false;
        player.Mover.resetPrevDir();
        player.Mover.SetMovementMethod(0);
        player.AnimationDemo.SetBallPosession(false);
        player.StopPlayerTrail();
    }

    protected virtual void Update()
    {
        // Possession lost: AI-input players go to Auto, others to PlayerControlled.
        if (player.manager.Ball.Dribbler != player)
        {
            if (player.PlayerInput is Input_AI)
                player.SetState<GamePlayerState_Auto>();
            else
                player.SetState<GamePlayerState_PlayerControlled>();
        }
        else
        {
            player.Mover.UpdateAnimation();
            decitionAction(false);
            if (lastDirection != Vector3.zero)
            {
                // A reversal steeper than animationDotAngle allows, for example beyond about 134°
                // when it is 0.7; after a U-turn this only sets forcePass.
                if (Vector3.Dot(lastDirection.normalized, player.FacingDirection.normalized) < -player.animationDotAngle)
                {
                    if (uTurn)
                    {
                        forcePass = true;
                    }
                    else
                        player.SetState<GamePlayerState_DribblingUTurn>();
                }
            }
        }
    }

    protected virtual void FixedUpdate()
    {
        player.Mover.FixedUpdate(speedMultiplier);
        player.UpdateRunningBar();
    }

    /// <summary>
    /// Virtual gate for iaInput's periodic decision; by default it opens each time iaTickCounter
    /// drops below zero.
    /// </summary>
    protected virtual bool IaReleaseBallCondition()
    {
        return iaTickCounter < 0;
    }
    protected void iaInputPass()
    {
    }


    protected void iaInput(bool bb)
    {
        iaTickCounter -= Time.deltaTime;
        shootTick -= Time.deltaTime;
        // Distance left to the goal point along the attack direction: goal x 50, carrier x 45 and
        // CourtSide 1 give 5, under 10, so the carrier shoots once shootTick expires.
        if ((player.goalPointTransform.position.x - player.transform.position.x) * player.CourtSide < 10)
        {
            if (shootTick < 0)
            {
                shootTick = 0.14f;
                IaShot();
            }
        }
        else if (IaReleaseBallCondition())
        {
            // This is the squared distance to the nearest opponent; the carrier runs while it is
            // below iaRunningDistanse for the difficulty.
            var closetMeToGoal = (player.manager.GetClosetPlayerToPoint(1 - player.GetTeam(), player.transform.position).transform.position - player.transform.position).sqrMagnitude;

            player.Mover.SetRunning(iaRunningDistanse[(int)matchData.Instance.difficulty] > closetMeToGoal);

            iaTickCounter = iaTickTime[(int)matchData.Instance.difficulty];

            // A zero variation switches off IaMove's opponent-avoidance bias until the next
            // decision tick.
            if (UnityEngine.Random.Range(0f, 1f) < iaAggroMultiplierVariationChance)
            {
                aggroMultiplierVariation = 0;
            }
            else
            {
                aggroMultiplierVariation = 1;
            }

            var myDistToGoal = (player.transform.position - player.goalPointTransform.position).sqrMagnitude;
            // Near goal: unless selfish, teammates near the goal point are collected, minus this
            // player and any with a zero pass score; a selfish carrier keeps the list empty and
            // goes straight to the shot roll.
            if (myDistToGoal < iaSqrDistanceToShoot)
            {
                teamMattes.Clear();
                if (!selfish)
                {
                    player.manager.GetClosetPlayersToPoint(player.getGoalPoint(), player.GetTeam(), player.CourtSide == 1, 0, iaShootPassSqrDist, ref teamMattes);
                    teamMattes.Remove(player);
                    for (int i = teamMattes.Count - 1; i >= 0; i--)
                    {
                        var r = player.GetPlayerScoreToPassBall(iaMarkDistToPass, teamMattes[i]);
                        if (r == 0)
                            teamMattes.RemoveAt(i);
                    }
                }

                if (teamMattes.Count == 0 || AreAllTeammatesBehind())
                {
                    if (shootTick < 0)
                    {
                        shootTick = 0.14f;
                        var d = UnityEngine.Random.Range(0f, 0.5f);
                        // Shot chance grows with distance: d is uniform in [0, 0.5], so
                        // myDistToGoal 100 with iaSqrDistanceToShoot 200 gives m 0.5 and almost
                        // always shoots, while 50 gives m 0.25 and shoots about half the time.
                        var m = myDistToGoal / iaSqrDistanceToShoot;
                        if (d < m)
                        {
                            IaShot();
                        }
                    }
                }
                else
                {
                    // Some teammate is still ahead, or the carrier is inside the area, so the ball
                    // is lobbed to the teammate nearest the goal point.
                    gp = player.manager.GetClosetPlayerToPoint(player.GetTeam(), player.goalPointTransform.position, player);
                    IAPassCheck(IALob);
                }
            }
            else
            {
                if (!forcePass)
                {
                    // Tests closeness to the x opposite the goal point, e.g. with goal x 50 a
                    // carrier x between -65 and -35; a nearby opponent there sets forcePass, which
                    // the else branch below acts on during the following frames.
                    if (Mathf.Abs(player.transform.position.x + player.getGoalPoint().x) < 15)
                    {
                        var q = (player.manager.GetClosetPlayerToPoint(1 - player.GetTeam(), player.transform.position).transform.position - player.transform.position).sqrMagnitude;
                        if (q < iaAggroDistSqr)
                        {
                            forcePass = true;
                            return;
                        }
                    }
                }

                player.manager.GetClosetPlayersToPoint(player.transform.position, 1 - player.GetTeam(), player.GetTeam() == 1, -1 * player.CourtSide * 50, iaAggroDistSqr * tempAggroMultiplier, ref enemyList);
                for (int i = enemyList.Count - 1; i >= 0; i--)
                {
                    var dot = Vector3.Dot(Vector3.right * (float)player.CourtSide, (enemyList[i].transform.position - player.transform.position).normalized);
                    // Filters opponents by bearing, where dot is 1 straight ahead along the attack
                    // direction and -1 behind: ahead (dot at least 0.67) is always kept, sideways
                    // (dot 0) is dropped half the time, and directly behind is practically always
                    // dropped.
                    if (UnityEngine.Random.Range(0f, 1f) + dot * 0.5f < 0.5f && dot < 0.67f)
                    {
                        enemyList.Remove(enemyList[i]);
                    }
                }
                var enemyNumber = enemyList.Count;
                // Pass chance is iaPassChance per remaining opponent, e.g. 0.3 × 2 = 0.6, and a
                // tired carrier always looks for a pass.
                if (UnityEngine.Random.Range(0f, 1f) < iaPassChance * enemyNumber || player.Mover.IsTired())
                {
                    gp = null;
                    // True means lob; false with a target set means a ground pass; no target means
                    // keep dribbling.
                    if (IaSelectPlayerToPassLob(ref gp))
                    {
                        if (gp != null)
                        {
                            IAPassCheck(IALob);
                        }
                    }
                    else if (gp != null)
                    {
                        IAPassCheck(IAPass);
                    }
                }
                checkEvasion(enemyNumber);
            }
        }
        else
        {
            // Forced pass: shoot if the teammate nearest the goal is also the nearest to the
            // carrier or farther than about 42.4 units (squared 1800), pass along the ground
            // within 20 units, lob otherwise.
            if (forcePass)
            {
                gp = player.manager.GetClosetPlayerToPoint(player.GetTeam(), player.getGoalPoint(), player);
                if (gp == player.manager.GetClosetPlayerToPoint(player.GetTeam(), player.transform.position, player) || (gp.transform.position - player.transform.position).sqrMagnitude > 1800)
                {
                    IaShot();
                }
                else if ((gp.transform.position - player.transform.position).sqrMagnitude < 400)
                {
                    IAPassCheck(IAPass);
                }
                else
                {

                    IAPassCheck(IALob);
                }
            }
        }
    }
    void IaShot()
    {
        // Facing is taken from the model; when it points backward (dot below -0.3 but not exactly
        // -1), its x part is cut to a tenth, e.g. (-0.8, 0, 0.6) with CourtSide 1 becomes about
        // (-0.13, 0, 0.99).
        player.FacingDirection = player.modelTransform.forward;
        var dotD = Vector3.Dot(Vector3.right * (float)player.CourtSide, player.FacingDirection);
        if (dotD < -0.3 && dotD != -1)
        {
            player.FacingDirection = (player.FacingDirection.x * Vector3.right * 0.1f + Vector3.forward * player.FacingDirection.z).normalized;
        }

        var dData = new FSMData("shot");
        // ShootGoalkeeper is a virtual hook that returns the data unchanged here.
        dData = ShootGoalkeeper(dData);
        player.SetState<GamePlayerState_Shooting>(dData);
    }

    public void ActivateEvasion(bool b, float chance = 1)
    {
        if (b)
        {
            // The closure captures chance; with that probability it scans the first x opponents
            // and dodges from the first one that qualifies.
            checkEvasion = (int x) =>
            {
                if (UnityEngine.Random.Range(0f, 1f) < chance)
                    for (int i = 0; i < x; i++)
                    {
                        var e = (enemyList[i].transform.position - player.transform.position).sqrMagnitude;
                        // && binds tighter than ||, so the 10 squared-distance limit applies only
                        // to TryToHit, and a slide tackler triggers at any distance. Ground and
                        // air dodge are chosen 50/50.
                        if (enemyList[i].CurrentState is GamePlayerState_SlideTackling || enemyList[i].CurrentState is GamePlayerState_TryToHit && e < 10)
                        {
                            var r = UnityEngine.Random.Range(0f, 1f);
                            if (r < 0.5f)
                                player.TryToDodgeAir();
                            else
                                player.TryToDodge();
                            break;
                        }
                    }
            };
        }
        else
        {
            checkEvasion = (int x) => { };
        }
    }



    protected virtual FSMData ShootGoalkeeper(FSMData data)
    {
        return data;
    }

    /// <summary>
    /// True only when the area check fails and no teammate in teamMattes is further along the
    /// attack direction than the carrier; an empty list yields true.
    /// </summary>
    private bool AreAllTeammatesBehind()
    {
        if (player.manager.IsOnArea(player.transform.position, player.GetTeam() == 0))
            return false;
        for (int i = 0; i < teamMattes.Count; i++)
            if (player.transform.position.x * player.CourtSide < teamMattes[i].transform.position.x * player.CourtSide)
                return false;
        return true;
    }
    List<GamePlayer> teamMattes = new List<GamePlayer>();

    private void IAPassCheck(Action passAction)
    {
        if (gp != null)
        {
            // Pass at once if direct passing is enabled, the target is within 20 units, or it lies
            // within about 37° of the model's forward (dot 0.8); otherwise turn toward it first.
            if (player.IaDirectPass || (player.transform.position - gp.transform.position).sqrMagnitude < 400 || Vector3.Dot(player.modelTransform.forward, (gp.transform.position - player.transform.position).normalized) > 0.8f)
            {
                passAction.Invoke();
            }
            else
            {
                // While turning, iaInput no longer runs; the stored action fires from
                // IAPassOnFront.
                decitionAction = IAPassOnFront;
                player.Mover.MoveFunction = IATurnToTeammate;
                this.passAction = passAction;
            }
        }
    }

    private Vector3 IATurnToTeammate()
    {
        var result = gp.transform.position - player.transform.position;
        result = (result.x * Vector3.right + result.z * Vector3.forward).normalized;
        result = result.normalized;
        return result;
    }

    private void IAPassOnFront(bool bb)
    {
        // The looser 0.3 threshold, about 73°, releases the pass partway through the turn; only
        // the forward vector is flattened.
        if (Vector3.Dot((player.modelTransform.forward.x * Vector3.right + player.modelTransform.forward.z * Vector3.forward).normalized,
                       (gp.transform.position - player.transform.position).normalized) > 0.3f)
        {
            passAction.Invoke();
        }
    }

    private void IAPass()
    {
        var fsmD = new FSMData();
        fsmD.GamePlayerData = gp;
        player.FacingDirection = player.modelTransform.forward;
        fsmD.StringData = "pass";
        fsmD = PassGoalkeeper(fsmD);
        player.SetState<GamePlayerState_Passing>(fsmD);
    }
    protected virtual FSMData PassGoalkeeper(FSMData data)
    {
        return data;
    }

    private void IALob()
    {
        var lobD = new FSMData();
        lobD.StringData = "lob";
        lobD.GamePlayerData = gp;
        player.FacingDirection = player.modelTransform.forward;
        // Lobs go through ShootGoalkeeper, the same hook as shots, not PassGoalkeeper.
        lobD = ShootGoalkeeper(lobD);
        player.SetState<GamePlayerState_Lobbing>(lobD);
    }

    protected virtual bool IaTimeToShoot()
    {
        return true;
    }
    private bool IaSelectPlayerToPassLob(ref GamePlayer gp)
    {
        List<GamePlayer> list = new List<GamePlayer>();
        // Candidates are teammates gathered around the carrier within iaSqrDistanceToPass; the
        // carrier is removed, the first player in the team's list is dropped 35% of the time, and
        // anyone within iaDontLobNearSqrRange (20 units at 400) is removed as too close.
        player.manager.GetClosetPlayersToPoint(player.transform.position, player.GetTeam(), player.GetTeam() == 1, Mathf.Abs(iaOffsetDistanceToPassBackwards) * player.CourtSide * -1, iaSqrDistanceToPass, ref list);
        list.Remove(player);
        if (UnityEngine.Random.Range(0f, 1f) < 0.35f)
            list.Remove(player.manager.players[player.GetTeam()][0]);

        for (int i = list.Count - 1; i >= 0; i--)
        {
            if ((list[i].transform.position - player.transform.position).sqrMagnitude < iaDontLobNearSqrRange)
            {
                list.Remove(list[i]);
            }
        }
        if (list.Count == 0)
        {
            gp = null;
            return false;
        }
        // Returns false with gp null when no candidate remains; otherwise the selector decides.
        return decitionPass(list);
    }
    bool PassRoulette(List<GamePlayer> list)
    {
        var scoreList = new List<float>();
        for (int i = 0; i < list.Count; i++)
        {
            scoreList.Add(0);
        }
        var sum = 0f;
        for (int i = list.Count - 1; i >= 0; i--)
        {
            // Walking backward lets zero-score entries be removed without shifting indices still
            // to visit, keeping scoreList aligned with list.
            var d = player.GetPlayerScoreToPassBall(iaMarkDistToPass, list[i]);
            if (d == 0)
            {
                scoreList.RemoveAt(i);
                list.RemoveAt(i);
            }
            else
            {
                sum += d;
                scoreList[i] = d;
            }
        }
        Debug.Log(" listCount " + list.Count + "  scoreCount " + scoreList.Count);
        // Roulette pick: scores 1 and 3 give sum 4; r 2.5 passes accumulated 1 and stops at 4, so
        // the second player is chosen. If every score was zero the list is empty and gp stays
        // null.
        var r = UnityEngine.Random.Range(0f, sum);
        Debug.Log("roulete r sum " + r + "  " + sum);
        var accumulated = 0f;
        for (int i = 0; i < list.Count; i++)
        {
            Debug.Log("r<scoreList[i] " + r + " " + scoreList[i]);
            accumulated += scoreList[i];
            if (r <= accumulated)
            {
                gp = list[i];
                break;
            }
        }
        if (gp == null)
            return false;
        // Lob when any opponent nearer than the target lies within the cone set by iaDotToLob,
        // about 40° for 0.77.
        Vector3 pathTargetDir = gp.transform.position - player.transform.position;
        Vector3 pathTargetForward = pathTargetDir.normalized;
        var count = enemyList.Count;
        for (int i = 0; i < count; i++)
        {
            var toEnemy = enemyList[i].transform.position - player.transform.position;
            if (toEnemy.sqrMagnitude < pathTargetDir.sqrMagnitude)
            {
                float targetDot = Vector3.Dot(pathTargetForward, toEnemy.normalized);
                if (targetDot > iaDotToLob)
                {
                    return true;
                }
            }
        }
        return false;
    }
    bool PassBest(List<GamePlayer> list)
    {
        var scoreList = new List<float>();
        for (int i = 0; i < list.Count; i++)
        {
            scoreList.Add(0);
        }
        var sum = 0f;
        for (int i = list.Count - 1; i >= 0; i--)
        {
            var d = player.GetPlayerScoreToPassBall(iaMarkDistToPass, list[i]);
            if (d == 0)
            {
                scoreList.RemoveAt(i);
                list.RemoveAt(i);
            }
            else
            {
                sum += d;
                scoreList[i] = d;
            }
        }

        // Bubble sort ascending by score, swapping both lists together so the best candidate ends
        // last.
        var lenn = list.Count - 1;
        for (int j = 0; j < lenn; j++)
        {
            for (int i = 0; i < lenn; i++)
            {
                if (scoreList[i] > scoreList[i + 1])
                {
                    var a = scoreList[i];
                    scoreList[i] = scoreList[i + 1];
                    scoreList[i + 1] = a;
                    var b = list[i];
                    list[i] = list[i + 1];
                    list[i + 1] = b;
                }
            }
        }
        while (list.Count > 0)
        {
            gp = list[list.Count - 1];
            Vector3 pathTargetDir = gp.transform.position - player.transform.position;
            Vector3 pathTargetForward = pathTargetDir.normalized;
            var count = enemyList.Count;
            var discarded = false;
            for (int i = 0; i < count; i++)
            {
                var toEnemy = enemyList[i].transform.position - player.transform.position;
                if (toEnemy.sqrMagnitude < pathTargetDir.sqrMagnitude)
                {
                    float targetDot = Vector3.Dot(pathTargetForward, toEnemy.normalized);
                    // The first blocking opponent found decides: one farther than about 7.7 units
                    // (squared 60) makes this a lob to the candidate; a closer one discards the
                    // candidate, and if none remain gp is cleared while true is returned, so the
                    // caller does nothing.
                    if (targetDot > iaDotToLob)
                    {
                        if (toEnemy.sqrMagnitude > iaCloseSqrDistanceToNotLob)
                        {
                            return true;
                        }
                        else
                        {
                            if (list.Count <= 1)
                            {
                                gp = null;
                                return true;
                            }
                            list.RemoveAt(list.Count - 1);
                            discarded = true;
                            break;
                        }
                    }
                }
            }
            // After a discard the loop checks the next candidate; otherwise this returns with the
            // first candidate that has no blocker.
            if (discarded)
                continue;
            return false;
        }
        return false;
    }


    private Vector3 IaMoveDirectPoint()
    {
        directCounter -= Time.deltaTime;
        var newDir = iaDirectPoint - (transform.position.x * Vector3.right + transform.position.z * Vector3.forward);
        // Hands control back to IaMove once within about 0.22 units (squared 0.05) or after the
        // timer, but still returns this frame's direction.
        if (newDir.sqrMagnitude < 0.05f || directCounter < 0)
        {
            player.Mover.MoveFunction = IaMove;
        }
        newDir = newDir.normalized;

        lastDirection = newDir;
        return lastDirection;
    }
    protected virtual Vector3 IaMove()
    {
        // The target lane is re-rolled every 1 to 3 seconds, within ±60 of the initial z, or ±20
        // when |x| exceeds 40.
        zNodeChangerCounter -= Time.deltaTime;
        if (zNodeChangerCounter < 0)
            SelectZNode();
        Vector3 targetPos = player.getGoalPoint().x * Vector3.right + Vector3.forward * (iaZRef);
        iaLastMovement = targetPos - (Vector3.right * player.transform.position.x + Vector3.forward * player.transform.position.z);
        // Heads for the goal's x on lane iaZRef in the xz plane, scaled by iaFrontMoving for the
        // difficulty.
        var dir = iaLastMovement.normalized * iaFrontMoving[(int)matchData.Instance.difficulty];

        if (Mathf.Abs(player.transform.position.z) > LATERALZ)
        {
            dir += Vector3.back * iaLateralCorrection * (Mathf.Abs(player.transform.position.z) / (player.transform.position.z));
        }

        Vector3 dodgeBias = Vector3.zero;
        foreach (var enemyPlayer in enemyList)
        {
            // Weight is aggro radius minus squared distance: with iaAggroDistSqr 50, an opponent 5
            // units away weighs 25 and pushes the carrier off; beyond the radius the weight turns
            // negative and draws it toward them. Applied only above easy difficulty.
            var dist = iaAggroDistSqr - (player.transform.position - enemyPlayer.transform.position).sqrMagnitude;
            if (matchData.Instance.difficulty > matchData.Difficulty.easy)
                dodgeBias += (Vector3.right * enemyPlayer.transform.position.x + Vector3.forward * enemyPlayer.transform.position.z - (Vector3.right * player.transform.position.x + Vector3.forward * player.transform.position.z)).normalized * dist * aggroMultiplierVariation;
        }
        dir -= dodgeBias;
        // Backward motion is made mostly lateral: with CourtSide 1, (-1, 0, 0.2) becomes (-1, 0,
        // 10), about (-0.1, 0, 0.995) once normalized.
        if (dir.x * player.CourtSide < 0)
        {
            dir = dir.x * Vector3.right + dir.z * Vector3.forward * iaBackwardsHelperZ;
        }
        var t = dir.normalized;
        if (lastDirection != Vector3.zero)
        {
            var su = Vector3.Dot(t, lastDirection);
            // A turn sharper than about 134° (dot -0.7), or being in a corner with |x| over 59 and
            // |z| over 15, forces a pass and keeps the previous heading.
            if (su < -0.7f || Mathf.Abs(player.transform.position.x) > 59 && Mathf.Abs(player.transform.position.z) > 15)
            {
                forcePass = true;
                return lastDirection;
            }

            // xu is 1 for a lane that starts at z 0 and falls to 0 at |z| 60 or more, e.g. 30
            // gives 0.5.
            var xu = 1f - Mathf.Clamp01(Mathf.Abs(player.InitialAtkPosition.z / 60f));
            // The centre-line bias scales with xu. At z = 0 there is no bias.
            dir = (t + xu * Vector3.back * System.Math.Sign(player.transform.position.z)).normalized;
        }
        t = dir;
        var closetMeToGoalU = (player.manager.GetClosetPlayerToPoint(1 - player.GetTeam(), player.transform.position).transform.position - player.transform.position).sqrMagnitude * 0.8f;

        // Speed is iaRunningDistanse over 0.8 × the squared distance to the nearest opponent, plus
        // 0.73, kept within [0.87, 1]: 20 over 40 gives 1.23, clamped to 1 and running; 20 over
        // 160 gives 0.855, raised to 0.87, not running.
        var speedU = Mathf.Clamp01(iaRunningDistanse[(int)matchData.Instance.difficulty] / closetMeToGoalU + 0.73f);
        if (speedU < 0.87f)
        {
            speedU = 0.87f;
        }

        lastDirection = t;

        player.Mover.SetRunning(speedU == 1);

        return lastDirection * speedU;
    }

    public override bool CanBeSwitchTo()
    {
        return false;
    }
}
