/*
 * Leaves an out-of-bounds ball to Unity physics, while Update and FixedUpdate keep invoking
 * whatever onUpdate and onShootUpdate callbacks the ball already holds, such as those set by
 * BallState_Loose.
 */
using UnityEngine;

public class BallState_OutOfBounds : BallState
{
    public override void Awake()
    {
        base.Awake();
    }

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        ball.Rb.isKinematic = false;
    }

    public override void Leave()
    {
        base.Leave();
    }

    public override void Update()
    {
        ball.onUpdate();
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        ball.onShootUpdate();
    }
}
