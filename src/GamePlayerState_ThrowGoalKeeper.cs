/*
 * Makes a goalkeeper dive toward where the ball's path crosses its own facing line. Enter works
 * out that meeting point on the ground plane, and FixedUpdate moves the keeper fast along its
 * facing until the dive time ends or the point is reached. Update then waits out a short cooldown
 * before returning to the previous state, or goes straight to dribbling if the keeper now holds
 * the ball. Trigger contacts knock over a dribbling opponent or mark the ball as touched by the
 * keeper.
 */
using UnityEngine;

public class GamePlayerState_ThrowGoalKeeper : GamePlayerState
{
    private bool hasJustEntered;
    private float timeLeft;
    public float speed = 30f;
    public float duration = 0.4f;
    public float coolDownDuration = 0.4f;
    private float coolDownTimeLeft;
    private bool touchTheBall;
    private Ball ball;
    Vector3 tackleDirection = Vector3.zero;
    Vector3 meetPoint;
    public float bounceStr = -1;

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        ball = player.manager.Ball;
        touchTheBall = false;
        if (player == null)
            player = GetComponentInParent<GamePlayer>();
        hasJustEntered = true;

        coolDownTimeLeft = coolDownDuration;
        Debug.Log("tirada z y " + player.FacingDirection.z +" "+ ball.transform.position.y);
        Vector3 bvel = ball.Rb.velocity.normalized;
        // Each line is given by a point and a slope of z over x, taken from the ball's velocity
        // and the keeper's facing direction.
        meetPoint = GetIntersection(ball.transform.position.x, ball.transform.position.z,
                                bvel.z / bvel.x,
                                player.transform.position.x, player.transform.position.z,
                                player.FacingDirection.z / player.FacingDirection.x);
        timeLeft = duration;
    }

    /// <summary>
    /// Solves y1 + tan1(x − x1) = y2 + tan2(x − x2) for x and returns the point on the first line
    /// with y 0; for example, a ball at (0, 0) with slope 1 and a keeper at (4, 0) with slope −1
    /// meet at x 2, z 2.
    /// </summary>
    private Vector3 GetIntersection(float x1, float y1, float tan1, float x2, float y2, float tan2)
    {
        float x = 0;
        x = (y1-y2-x1*tan1+x2*tan2)/(tan2-tan1);
        return Vector3.right * x + Vector3.forward * (y1 + tan1 * (x - x1));
    }
    public override void Leave()
    {
        base.Leave();
    }
    void Update()
    {
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0.0f)
        {
            coolDownTimeLeft -= Time.deltaTime;
            Ball ball = SimpleGameManager.Instance.Ball;
            if (ball.CurrentState is BallState_Dribbling)
            {
                if (ball.Dribbler == player)
                {
                    player.SetState<GamePlayerState_Dribbling>();
                }
                else if (coolDownTimeLeft <= 0.0f)
                {
                    player.SetPreviusState();
                }
            }
            else
            {
                if (coolDownTimeLeft <= 0.0f)
                {
                    player.SetPreviusState();
                }
            }
        }
    }

    void FixedUpdate()
    {
        // Coming within a squared distance of 0.15 of the meeting point ends the dive early.
        if ((player.transform.position - meetPoint).sqrMagnitude < 15 * 0.01f)
        {
            timeLeft = 0.0f;
        }
        if (timeLeft > 0.0f)
        {
            player.Rb.velocity = player.FacingDirection * speed;
        }
        else
        {
            player.Rb.velocity = Vector3.zero;
        }
    }

    public override void OnPlayerTriggerEnter(Collider other)
    {
        base.OnPlayerTriggerEnter(other);
        if (other.gameObject.CompareTag("Player") && !touchTheBall)
        {
            Debug.Log("FOUL");
            GamePlayerCollider playerCollider = other.GetComponent<GamePlayerCollider>();
            GamePlayer otherPlayer = playerCollider.Player;

            if (otherPlayer.CurrentState is GamePlayerState_Dribbling)
            {
                FSMData data = new FSMData();
                // Tells the hit state whether the keeper stands on the positive x side of the
                // victim.
                data.BoolData = player.transform.position.x-otherPlayer.transform.position.x >0;

                Ball ball = SimpleGameManager.Instance.Ball;
                ball.SetState<BallState_Loose>();
                otherPlayer.enableAreaColliders(false);
                otherPlayer.SetState<GamePlayerState_Hit>(data);
            }
        }
        else if (other.gameObject.CompareTag("Ball") && !touchTheBall)
        {
            touchTheBall = true;
            ball.LastPlayerTouched = player;
            // The first ball contact sets the keeper as last toucher and forces the keeper's team
            // into defence.
            SimpleGameManager.Instance.ForceTeamDefense(player.GetTeam());
        }
    }

}
