/*
 * Runs an out-of-bounds ball on a client from network data. Unlike the loose remote state, its
 * FixedUpdate corrects only the horizontal gap to the last received position, so the vertical
 * velocity comes from the last received velocity alone.
 */
using UnityEngine;

public class BallState_OutOfBounds_Remote : BallState_OutOfBounds {
    public override void Awake()
    {
        base.Awake();
        
    }

    public override void Enter(FSMData data = null)
    {
        base.enabled = true;
        if (ball == null)
        {
            ball = this.GetComponentInParent<Ball>();
        }
        ball.SetGravity(false);
        print("ballstate ENTER OutOfbounds REMOTE");
    }

    public override void Update()
    {
    }

    public override void Leave()
    {
        base.enabled = false;
        print("BALL STATE LEAVE outofbounds remote");
    }

    public override void FixedUpdate()
    {
        // Example: a last velocity of (0,2,0), a last position of (3,5,0) and a current position
        // of (2,1,0) give (1,2,0).
        ball.SetVelocity(ball.networkInfo.LastVelocity - (ball.transform.position.x * Vector3.right + ball.transform.position.z * Vector3.forward) + (ball.networkInfo.LastPosition.x * Vector3.right + ball.networkInfo.LastPosition.z * Vector3.forward));
        RotateBall();
    }
}
