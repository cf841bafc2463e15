/*
 * Keeps a goalkeeper holding the ball inside its area, built on GamePlayerState_Dribbling. Enter
 * attaches the ball, makes it kinematic, and chooses an AI or human decision function. It also
 * starts a shot timer, sends the opposing team to defensive waypoints, and sends its own team to
 * attack. Update then runs in two phases: while holding, it feeds the decision function and counts
 * down, shooting toward the origin when time runs out. Once the ball leaves the area, it plays
 * Release Ball and then hands off to normal dribbling.
 */
using UnityEngine;

public class GamePlayerState_GoalKeeperGrabbing : GamePlayerState_Dribbling {

    public float counterShoot;
    public float speedMultiplierOnRelease = 1f;
    private bool releaseBall;
    /// <summary>
    /// Seconds the goalkeeper may hold the ball before a forced shot; the countdown is also passed
    /// to CheckTimerUI.
    /// </summary>
    public float SHOOT_TIMER = 5.5f;
    public override void Enter(FSMData data = null) {
        if (player == null) {
            player = GetComponentInParent<GamePlayer>();
        }
        base.Enter(data);
        player.manager.Ball.ballPlayerFollow.SetGrabbingByAnimation();
        releaseBall = false;
        if (player.manager.IsTeamIA(player.GetTeam())) {
            decitionAction = iaInput;
            player.Mover.MoveFunction = IaMove;
        } else {
            decitionAction = player.GoalkeeperDribbleInput;
            player.manager.SwitchPlayerTo(player, player.manager.GetTeamInputID(player.GetTeam(), 0), true, false);
        }
        counterShoot = SHOOT_TIMER;
        ball.Rb.isKinematic = true;
        ball.LastPlayerTouched = player;
        player.enableAreaColliders(false);
        player.SetAnimationMethod((int)SetAnimationForwardOnly, (int)SetAnimationRightLeft, player.Mover.SetFacingMovDirection, forwardAnimations, forwardAnimations, forwardAnimations, forwardAnimations);
        player.Mover.SetRunning(false);
        player.manager.SendTeamToDefWaypoints((player.GetTeam() + 1) % 2);
        player.manager.SendTeamToAttack(player.GetTeam());
    }

    protected override FSMData ShootGoalkeeper(FSMData data) {
        // Zeroing both the move function and the velocity freezes the keeper, while StringData2
        // names the animation for the following state.
        player.Mover.MoveFunction = () => Vector3.zero;
        data.StringData2 = "Goalkeeper Placing Ball";
        player.Rb.velocity = Vector3.zero;
        return data;
    }
    protected override FSMData PassGoalkeeper(FSMData data) {
        player.LookAtDirection((data.GamePlayerData.transform.position - player.transform.position).normalized);
        player.Mover.MoveFunction = () => Vector3.zero;
        data.StringData2 = "Goalkeeper Pass";
        player.Rb.velocity = Vector3.zero;
        return data;
    }

    protected override bool IaTimeToShoot() {
        return counterShoot < 0;
    }

    public override void Leave() {
        base.Leave();

        player.manager.SendTeamToAttack(player.GetTeam());
        Debug.Log("catch false ");
        player.AnimationDemo.Animator.SetBool("Catch", false);
        player.manager.Ball.Rb.drag = player.manager.Ball.Rb.angularDrag = 0f;
    }

    protected override bool IaReleaseBallCondition() {
        // Multiplying by CourtSide makes one comparison serve both sides. With CourtSide 1 and
        // InitialAtkPosition.x 40, it is true once x exceeds 37. With CourtSide -1 and
        // InitialAtkPosition.x -40, it is true once x drops below -37.
        return (player.InitialAtkPosition.x - 3 * player.CourtSide) * player.CourtSide < player.transform.position.x * player.CourtSide;
    }

    protected override void FixedUpdate() {
        if (!releaseBall) {
            base.FixedUpdate();
        } else {
            player.Mover.FixedUpdate(speedMultiplierOnRelease);
        }
    }

    protected override void Update() {
        if (!releaseBall) {
            player.Mover.UpdateAnimation();
            decitionAction(true);
            counterShoot -= Time.deltaTime;
            CheckTimerUI(counterShoot);
            // When the ball is carried out of the area that IsOnArea checks, the state switches to
            // the release phase and crossfades immediately into Release Ball.
            if (!player.manager.IsOnArea(ball.transform.position, player.CourtSide == -1, false)) {
                releaseBall = true;
                player.Mover.SetAnimationMethod(-1);
                player.AnimationDemo.Animator.CrossFade("Release Ball", 0f);
            } else if (counterShoot < 0) {
                // Facing is set from the keeper's ground position toward the origin before the
                // forced shot.
                player.FacingDirection = Vector3.zero - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward);
                FSMData data = new FSMData("shot");
                data = ShootGoalkeeper(data);
                player.SetState<GamePlayerState_Shooting>(data);
            }
        } else {
            // This waits until the animator is no longer in a state tagged release. The ball then
            // passes through Loose before becoming Dribbling, with this player as its data.
            if (!player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).IsTag("release")) {
                FSMData data = new FSMData();
                data.BoolData = true;
                player.AnimationDemo.Animator.SetBool("Walking", true);
                player.AnimationDemo.Animator.SetBool("Jogging", true);
                player.AnimationDemo.Animator.SetBool("HasBall", true);
                player.manager.ForceTeamDefense((player.GetTeam() + 1) % 2);
                player.SetState<GamePlayerState_Dribbling>(data);
                player.manager.Ball.SetState<BallState_Loose>(null);
                ball.SetState<BallState_Dribbling>(new FSMData(player));
            }
        }
    }

    protected override Vector3 IaMove() {
        // Lerp between two identical points returns InitialAtkPosition.x whatever iaOffsetToShoot
        // is, so the target is the keeper's initial attack position on the ground plane.
        iaLastMovement = Vector3.right * Vector3.Lerp(player.InitialAtkPosition.x * Vector3.right, player.InitialAtkPosition.x * Vector3.right, iaOffsetToShoot).x + Vector3.forward * player.InitialAtkPosition.z -
                         (Vector3.right * player.transform.position.x + Vector3.forward * player.transform.position.z);
        // Within 10 units (squared 100), the keeper stops and sets forcePass.
        if (iaLastMovement.sqrMagnitude < 100) {
            forcePass = true;
            return Vector3.zero;
        }
        return iaLastMovement.normalized;
    }
}
