/*
 * Runs a loose ball on a client: it skips the base Enter and follows network data instead of local
 * physics. FixedUpdate adds the gap between the last received position and the current one to the
 * last received velocity. Example: a last velocity of (5,0,0), a last x of 10 and a current x of 9
 * give a velocity of (6,0,0).
 */
using UnityEngine;

public class BallState_Loose_Remote : BallState_Loose
{
    public override void Enter(FSMData data = null)
    {
        base.enabled = true;
        print("ball state ENTER Loose REMOTE");
        if (ball == null)
        {
            ball = this.GetComponentInParent<Ball>();
        }

        ball.SetGravity(false);
        ball.networkInfo.LastPosition = ball.transform.position;
        ball.networkInfo.LastVelocity = ball.Rb.velocity;
    }

    public override void Update()
    {
    }

    public override void Leave()
    {
        base.enabled = false;
        print("ball state LEAVE Loose REMOTE");
    }

    public override void FixedUpdate()
    {
        ball.SetVelocity(ball.networkInfo.LastVelocity - ball.transform.position + ball.networkInfo.LastPosition);
        RotateBall();
    }

    public override void OnBallTriggerEnter(Collider col)
    {
    }

    public override void OnBallCollisionEnter(Collision hit)
    {
    }

    private void CheckShoot()
    {
    }
}
