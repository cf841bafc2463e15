/*
 * Steers a defending player toward a guard point blended between its initial defensive position
 * and the ball. It hands control to GamePlayerState_AutoDefense when it arrives, when a
 * five-second timer runs out, when the ball goes loose, or when it is near an opponent and only
 * moderately near the ball. Enter installs GoNode as the mover's move function, which the mover's
 * FixedUpdate calls. GoNode rewrites refPoint, which Update uses once per second to refresh the
 * closest opposing player. GoNode then reads that cached opponent to choose between chasing the
 * ball, marking the opponent, or heading for refPoint.
 */
using UnityEngine;

public class GamePlayerState_GoDefenseNode : GamePlayerState {

    /// <summary>
    /// Absolute z beyond which GoNode adds a pull back toward z = 0.
    /// </summary>
    private const float LIMIT_Z = 36;
    /// <summary>
    /// Lerp fractions where 0 keeps the pivot's coordinate and 1 takes the ball's; for example,
    /// pivot x -30, ball x 10 and a defender fraction of 0.75 give -30 + 0.75 * 40 = 0.
    /// </summary>
    public float interpolationXAttacker = 0.9f;
    public float interpolationZ = 0.25f;
    public float interpolationXDefender = 0.75f;

    protected Vector3 refPivotPoint;

    public string[] forwardAnimations;
    public string[] backwardsAnimations;
    public string[] leftAnimations;
    public string[] rightAnimations;
    /// <summary>
    /// Squared distance, 10 units, within which the cached opponent counts as engaged.
    /// </summary>
    public float sqrEngageEnemyDistance = 10 * 10;
    private Ball ball;

    private float timer;
    private float xAttack;
    
    public override void Enter(FSMData data = null) {
        base.Enter(data);
        if (player == null) {
            player = GetComponentInParent<GamePlayer>();
        }
        ball = player.manager.Ball;
        player.SetAnimationMethod((int)SetAnimationForwardBackward, (int)SetAnimationRightLeft, player.Mover.SetFacingBall, forwardAnimations, backwardsAnimations, leftAnimations, rightAnimations);
        player.Mover.MoveFunction = GoNode;
        refPivotPoint = player.InitialDefPosition;
        // Seconds that GoNode counts down before it forces AutoDefense.
        timer = 5;

    }

    public override void Leave() {
        base.Leave();
    }

    private float counter;
    private GamePlayer closesAttaker;
    private Vector3 refPoint;
    protected virtual void FixedUpdate() {
        player.Mover.FixedUpdate();
    }
	
    protected virtual void Update() {
        counter -= Time.deltaTime;
        if (counter < 0) {
            // (team + 1) % 2 selects the other of the two teams; because this refresh runs only
            // once per second, closesAttaker can be up to a second out of date.
            closesAttaker = player.manager.GetClosetPlayerToPoint((player.GetTeam() + 1) % 2, refPoint);
            counter = 1;
        }
        player.Mover.UpdateAnimation();
        if (ball.CurrentState is BallState_Loose) {
            player.SetState<GamePlayerState_AutoDefense>();
        }
    }

    public Vector3 GoNode() {
        if (player.IsDefender) {
            refPoint = Vector3.Lerp(refPivotPoint.x * Vector3.right, ball.transform.position.x * Vector3.right, interpolationXDefender)
                            + Vector3.Lerp(refPivotPoint.z * Vector3.forward, ball.transform.position.z * Vector3.forward, interpolationZ);
        } else {
            refPoint = Vector3.Lerp(refPivotPoint.x * Vector3.right, ball.transform.position.x * Vector3.right, interpolationXAttacker)
                        + Vector3.Lerp(refPivotPoint.z * Vector3.forward, ball.transform.position.z * Vector3.forward, interpolationZ);
        }
        // When within engage distance of the opponent, a ball closer than about 8.4 units (squared
        // 70) is chased directly, a ball between that and 10 units hands over to AutoDefense, and
        // a farther ball sends the player at the opponent; for example, a squared ball distance of
        // 50 means chase, 80 means AutoDefense, and 150 means mark.
        Vector3 direction;
        if (closesAttaker != null) {
            if ((closesAttaker.transform.position - player.transform.position).sqrMagnitude < sqrEngageEnemyDistance) {
                float distToBall = (player.manager.Ball.transform.position - player.transform.position).sqrMagnitude;
                if (distToBall < 10 * 10) {
                    if (distToBall < 70) {
                        direction = player.manager.Ball.transform.position.x * Vector3.right + player.manager.Ball.transform.position.z * Vector3.forward
                                    - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward);
                    } else {
                        player.SetState<GamePlayerState_AutoDefense>(null);
                        return Vector3.zero;
                    }
                } else {
                    direction = closesAttaker.transform.position.x * Vector3.right + closesAttaker.transform.position.z * Vector3.forward
                                    - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward);
                }
            } else {
                direction = refPoint - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward);
            }
        } else {
            direction = refPoint - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward);
        }

        timer -= Time.deltaTime;
        // Reaching within 10 units of the target, or the timer running out, switches the state,
        // but this step's direction is still returned.
        if (direction.sqrMagnitude < 10 * 10 || timer < 0) {
            player.SetState<GamePlayerState_AutoDefense>(null);
        }

        // Subtracting the current z steers back toward the centre; at z = 40 the direction gains
        // -40 along z.
        if (Mathf.Abs(player.transform.position.z) > LIMIT_Z) {
                direction -= Vector3.forward * player.transform.position.z;
            }
        return direction;
    }
}
