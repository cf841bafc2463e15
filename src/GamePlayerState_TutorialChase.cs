/*
 * Chases a given player in the tutorial and attacks once the ball is close. Enter reads the range,
 * the attack kind and the target from the data, and makes ChasePlayer the mover's direction
 * source. FixedUpdate runs the mover and tests the range every 0.1 s, and Leave releases the
 * chaser slot in IAManager.
 */
using UnityEngine;

public class GamePlayerState_TutorialChase : GamePlayerState
{
    public float tickTime=0.1f;
    GameObject objectToChase;
    Ball ball;
    public float chaseOffsetDistance;
    private float timeCounter;
    private bool gotClose=true;
    public float tickTimeToMantainDistance;
    private float tick;

    public string[] forwardAnimations;
    private float minDistToAttack;
    private float distanceToHit=10;
    private bool push=true;
    private float closePlayerCounter;

    
    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        if (player == null)
            player = GetComponentInParent<GamePlayer>();
        ball = player.manager.Ball;
        gotClose = true;
        // Enter needs non-null data; the range is compared against the squared distance to the
        // ball, and both thresholds share this one value.
        minDistToAttack =distanceToHit= data.FloatData;
        push = data.BoolData;
        timeCounter = 999f;
        objectToChase = data.GamePlayerData.gameObject;
        player.SetAnimationMethod(0,1,player.Mover.SetFacingBall, forwardAnimations,forwardAnimations,forwardAnimations,forwardAnimations);
        player.Mover.MoveFunction = ChasePlayer;
        tick = 0.1f;
    }

    public override void Leave()
    {
        base.Leave();
        if (IAManager.Instance.Chaser == player)
            IAManager.Instance.Chaser = null;
    }

    protected virtual void FixedUpdate()
    {
        player.Mover.FixedUpdate();
        float distance = (ball.transform.position - player.transform.position).sqrMagnitude;
        player.Mover.SetRunning(true);
        tick -= Time.deltaTime;
        if (tick < 0.0f)
        {
            tick = 0.1f;
            // The attack waits for the ball to have a dribbler; the facing is flattened onto the
            // ground first, then a push or a slide tackle follows as chosen in Enter.
            if (ball.Dribbler != null && distance < minDistToAttack)
            {
                player.FacingDirection = (player.FacingDirection.x * Vector3.right + player.FacingDirection.z * Vector3.forward).normalized;                
                if (distance < distanceToHit)
                {
                    if(push)
                    {
                        player.TryToPushHit();
                    }else
                    {
                        player.SetState<GamePlayerState_SlideTackling>();
                    }
                }
            }
        }
    }

    protected virtual void Update()
    {
        player.Mover.UpdateAnimation();
        timeCounter -= Time.deltaTime;

    }

    public Vector3 ChasePlayer()
    {

        Vector3 objPos = objectToChase.transform.position.x * Vector3.right + objectToChase.transform.position.z * Vector3.forward;
        Vector3 proyection = Vector3.zero;

        // The offset, pointing from the target toward (−goal x, 0, 0), is added only while
        // gotClose is false and the tick is above tickTimeToMantainDistance.
        if (tick> tickTimeToMantainDistance && !gotClose)
        {
            proyection = (player.getGoalPoint().x * Vector3.left - objPos).normalized * chaseOffsetDistance;

        }
        else
        {
            if(!gotClose)
            {
                if ((player.transform.position - objPos).sqrMagnitude < chaseOffsetDistance * chaseOffsetDistance)
                {
                    gotClose = true;
                }
            }
        }

        // Returns the ground-plane vector from this player to the target plus any offset, not
        // normalized.
        Vector3 final = objPos + proyection - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward);



        return final;


    }


}
