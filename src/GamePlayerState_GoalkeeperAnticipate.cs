/*
 * Moves the goalkeeper toward a predicted ball point and decides whether to clear or to fall back
 * to automatic defending. Enter takes the target, an engage time and a distance multiplier from
 * FSMData. getBallDirection then steers the Mover toward the target, and Update re-checks the
 * clear every 0.7 seconds.
 */
using UnityEngine;
using System;

public class GamePlayerState_GoalkeeperAnticipate : GamePlayerState
{
    private Ball ball;
    public string[] forwardAnimations;
    public string[] backwardsAnimations;
    public string[] leftAnimations;
    public string[] rightAnimations;

    Action<bool> onDesition;
    float timeToEngageBall;
    Vector3 destiny;
    bool arrived;
    /// <summary>
    /// Scales ball speed into a reaction distance: the keeper gives up when closer to the ball than
    /// speed times this value.
    /// </summary>
    float throwDistanceRefMultiplier;
    float throwSqrDistance;
    float tick = 0.7f;
    float tickCounter;

    public float clearDistanceSqr = 300;

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);

        if (player == null)
        {
            player = GetComponentInParent<GamePlayer>();
        }
        ball = player.manager.Ball;
        arrived = false;

        tickCounter = 0;
        player.enableAreaColliders(true);

        // A zero vector leaves destiny at its previous value.
        if (data!=null&& data.Vector3Data != Vector3.zero){
            destiny = data.Vector3Data;
        }

		Debug.Log("ball destiny " + destiny);
        timeToEngageBall = data.FloatData2;

        throwDistanceRefMultiplier = data.FloatData;
        player.Mover.MoveFunction = getBallDirection;
        player.Mover.SetRunning(true);
		player.SetAnimationMethod(0, 1, player.Mover.SetFacingBall , forwardAnimations, backwardsAnimations, leftAnimations, rightAnimations);
    }

    public override void Leave()
    {
        base.Leave();
    }

    Vector3 InputIA()
    {
        return (ball.transform.position.x * Vector3.right + ball.transform.position.z * Vector3.forward - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward)).normalized;
    }

    /// <summary>
    /// Like getBallDirection but normalized, and it also counts as arrived once a falling ball
    /// drops below the keeper's height.
    /// </summary>
    Vector3 InputIAPoint()
    {
        if (player.manager.Ball.Rb.velocity.y < 0)
        {
            if (player.manager.Ball.transform.position.y < player.playerHeight)
            {

                arrived = true;
                return Vector3.zero;
            }
        }
        Vector3 destinyVector = (destiny.x * Vector3.right + destiny.z * Vector3.forward - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward));
        if (destinyVector.sqrMagnitude < 0.11f)
        {
            arrived = true;
            return Vector3.zero;
        }
        return destinyVector.normalized;
    }

    protected virtual Vector3 getBallDirection()
    {
        Vector3 dir = (destiny.x * Vector3.right + destiny.z * Vector3.forward - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward));
        float magn = dir.sqrMagnitude;
        // A squared distance of 0.11 is about 0.33 units: the keeper stops and faces the ball.
        // Below 1.1, about 1.05 units, the keeper walks and the step is cut to 30%.
        if (magn < 0.11f)
        {
            arrived = true;
            player.LookAtBall();                
            return Vector3.zero;
        }

        if (magn < 1.1f)
        {
            player.Mover.SetRunning(false);
            return dir * 0.3f;
        }
        return dir;
    }

    void Update()
    {
        tickCounter -= Time.deltaTime;
        player.Mover.UpdateAnimation();
        // The clear test runs only on tick frames with the target inside the own area. On those
        // frames the fall-back test below is skipped.
        if (tickCounter < 0 && IsDestinyOnArea(destiny))
        {
            // (team+1)%2 gives the other team: 0 becomes 1 and 1 becomes 0.
            GamePlayer p = player.manager.GetClosetPlayerToPoint((player.GetTeam() + 1) % 2, destiny, null, null, true);
            float playerSqrDistance = (p.transform.position - destiny).sqrMagnitude;
            float selfSqrDistance = (player.transform.position - destiny).sqrMagnitude;

            Debug.Log("GamePlayerState_GoalKeeperClear destiny " + destiny);

            // Clears only when the keeper is within sqrt(300), about 17.3 units, and an opponent
            // is not clearly farther (a squared margin of 50), and the ball is above head height
            // plus 0.2.
            if (selfSqrDistance < clearDistanceSqr && playerSqrDistance < selfSqrDistance + 50)
            {
                if (ball.transform.position.y > player.playerHeight + 0.2f)
                {
                    player.SetState<GamePlayerState_GoalKeeperClear>(new FSMData("shot"));
                }
            }
        }
        else if ((player.transform.position - ball.transform.position).sqrMagnitude < ball.Rb.velocity.sqrMagnitude * throwDistanceRefMultiplier * throwDistanceRefMultiplier
             || (ball.transform.position.y < 0.5 && ball.Rb.velocity.y < 0)|| (player.manager.Ball.Dribbler!=null && player.manager.Ball.Dribbler.CurrentState is GamePlayerState_Dribbling))
        {
            // Falls back when the keeper is within ball speed times the multiplier (speed 20 and
            // multiplier 0.5 give 10 units), when the ball is low and falling, or when anyone is
            // dribbling it.
            player.SetState<GamePlayerState_AutoDefenseGoalKeeper>(null);
        }

        if (tickCounter < 0)
        {
            tickCounter = tick;
        }
    }

    bool IsDestinyOnArea(Vector3 destiny) {
        return player.manager.IsOnArea(destiny, player.CourtSide == -1);
    }

    void FixedUpdate()
    {
        player.Mover.FixedUpdate(1);
    }
}
