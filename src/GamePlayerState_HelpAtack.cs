/*
 * Sends a supporting attacker ahead toward a point near the goal side, offset in z from the ball,
 * while periodically steering around nearby opponents. It hands over to GamePlayerState_AutoAttack
 * once close enough. On Enter, the player goes straight to AutoAttack if the manager reports
 * another teammate as closest to the ball and that teammate is already in this state. Update
 * refreshes the nearby-opponent list every 0.9 s. The mover calls GetWayPointDirection each
 * physics step, and it subtracts an onDodge offset that alternates between DodgeDefenders and
 * NonDodge on random timers.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePlayerState_HelpAtack : GamePlayerState {

    /// <summary>
    /// dodgeDistSqr is the squared radius used both to gather opponents and to weight how strongly
    /// each one repels; zDistToBall is how far toward z = 0 the help point sits from the ball.
    /// </summary>
    public float xPointArriveDistanceHuman = 20,
                                     xPointArriveDistanceIA = 20,
                                     ballPosetionOffset = 10,
                                     dodgeTimeOffset = 3,
                                     dodgeTimeOffsetRandom = 3,
                                     noDodgeTimeOffset = 3,
                                     noDodgeTimeOffsetRandom = 3,
                                     dodgeDistSqr = 112,
                                     zDistToBall = 20;

    private float dodgeCounter, tickCounter;

    private Vector3 directionVector = Vector3.right;
    /// <summary>
    /// Compared in FixedUpdate with directionVector's squared length, so 20 means about 4.5 units.
    /// </summary>
    private float xPointArriveDistance = 20;

    private Ball ball;
    public string[] forwardAnimations;
    protected System.Collections.Generic.List<GamePlayer> enemyList = new System.Collections.Generic.List<GamePlayer>();
    private System.Func<Vector3> onDodge;

    private void ResetDodgeCounter() {
        // Example: 3 plus a random value from 0 to 3 gives between 3 and 6 seconds of dodging.
        dodgeCounter = dodgeTimeOffset + Random.Range(0, dodgeTimeOffsetRandom);
    }

    private void ResetNoDodgeCounter() {
        dodgeCounter = noDodgeTimeOffset + Random.Range(0, noDodgeTimeOffsetRandom);
    }

    public override void Enter(FSMData data = null) {
        base.Enter(data);
        if (player == null) {
            player = GetComponentInParent<GamePlayer>();
        }
        ball = player.manager.Ball;
        GamePlayer closestPlayer = player.manager.GetClosetPlayerToPoint(player.GetTeam(), ball.transform.position, ball.Dribbler);
        if (closestPlayer == player || !(closestPlayer.CurrentState is GamePlayerState_HelpAtack)) {
            ResetDodgeCounter();
            onDodge = DodgeDefenders;
            // The large starting vector keeps FixedUpdate from switching to AutoAttack before
            // GetWayPointDirection first runs.
            directionVector = Vector3.right * 3000;
            player.SetAnimationMethod((int)SetAnimationForwardBackward, (int)SetAnimationRightLeft, player.Mover.SetFacingMovDirection, forwardAnimations, forwardAnimations, forwardAnimations, forwardAnimations);
            player.Mover.MoveFunction = GetWayPointDirection;
            player.Mover.SetRunning(true);
            if (player.manager.IsTeamIA(player.GetTeam())) {
                xPointArriveDistance = xPointArriveDistanceIA;
            } else {
                xPointArriveDistance = xPointArriveDistanceHuman;
            }
        } else {
            player.SetState<GamePlayerState_AutoAttack>(null);
        }
    }

    public override void Leave() {
        base.Leave();
    }

    private void Update() {
        player.Mover.UpdateAnimation();
        tickCounter -= Time.deltaTime;
        if (tickCounter < 0) {
            tickCounter = 0.9f;
            enemyList.Clear();
            // The list is cleared and refilled by reference with opponents of the other team,
            // using dodgeDistSqr as the range.
            player.manager.GetClosetPlayersToPoint(player.transform.position, (player.GetTeam() + 1) % 2, player.GetTeam() == 1, -1 * player.CourtSide * 50, dodgeDistSqr, ref enemyList);
        }
    }

    private void FixedUpdate() {
        player.Mover.FixedUpdate();
        // directionVector holds the last target offset. Because GetWayPointDirection returns zero
        // below a squared length of 200 without clearing it, the player stands still in this state
        // at squared lengths between the threshold and 200.
        if (directionVector.sqrMagnitude < xPointArriveDistance) {
            player.SetState<GamePlayerState_AutoAttack>();
        }
    }

    public override void OnPlayerTriggerEnter(Collider other) {
    }

    private float GetZHelpPosition() {
        // Moves the ball's z toward zero by zDistToBall, so 30 gives 10 and -30 gives -10; an
        // exact 0 returns early, since the sign division would be 0/0.
        if (ball.transform.position.z == 0) {
            return 0;
        }
        float dir = Mathf.Abs(ball.transform.position.z) / ball.transform.position.z;
        return ball.transform.position.z - dir * zDistToBall;
    }
    private Vector3 NonDodge() {
        // Counts with fixedDeltaTime because the mover calls it from the physics step.
        dodgeCounter -= Time.fixedDeltaTime;
        if (dodgeCounter < 0) {
            onDodge = DodgeDefenders;
            ResetDodgeCounter();
        }
        return Vector3.zero;
    }
    /// <summary>
    /// Each listed opponent adds a vector toward itself, scaled by dodgeDistSqr minus its squared
    /// distance, so closer opponents weigh more; for example, one 6 units away adds 112 - 36 = 76
    /// along its direction. GetWayPointDirection subtracts the sum, which pushes the player away.
    /// </summary>
    private Vector3 DodgeDefenders() {
        dodgeCounter -= Time.fixedDeltaTime;
        if (dodgeCounter < 0) {
            onDodge = NonDodge;
            ResetNoDodgeCounter();
        }
        Vector3 directionOffset = Vector3.zero;
        foreach (GamePlayer otherPlayer in enemyList) {
            float offsetModule = dodgeDistSqr - (player.transform.position - otherPlayer.transform.position).sqrMagnitude;
            directionOffset += (Vector3.right * otherPlayer.transform.position.x + Vector3.forward * otherPlayer.transform.position.z -
                                           (Vector3.right * player.transform.position.x + Vector3.forward * player.transform.position.z)).normalized * offsetModule;
        }
        return directionOffset;
    }

    protected virtual Vector3 GetWayPointDirection() {
        if (ball.Dribbler != null) {
            // The target x is the goal point's x shifted by ballPosetionOffset times CourtSide;
            // for example, goal x 50 with CourtSide 1 gives 40.
            directionVector = (player.getGoalPoint().x- ballPosetionOffset*player.CourtSide) * Vector3.right + GetZHelpPosition() * Vector3.forward
                                                             - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward) - onDodge();
            if(directionVector.sqrMagnitude<200){
                return Vector3.zero;
            }
            return directionVector;
        }
        // With no dribbler the player stands still, and directionVector keeps its last value.
        return Vector3.zero;
    }
}
