/*
 * Base for ball states placed under the Ball object. Awake finds the Ball, and the collision and
 * trigger hooks are empty for subclasses to override. FixedUpdate spins the model while the ball
 * moves and squashes it along its flight during a fast shot. Leave restores the recorded scale, so
 * squash never outlives a state.
 */
using UnityEngine;

public class BallState : State
{


    protected Ball ball;
    private float step;

    public float maxSpeedX = 6f;
    public float speedXLimit = 3f;
    public float speedYScale = .5f;
    public float rotationSpeed = 3f;

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);

    }

    public virtual void Awake()
    {
        this.ball = GetComponentInParent<Ball>();

    }

    public virtual void OnBallCollisionEnter(Collision hit)
    {

    }

    public virtual void OnBallTriggerEnter(Collider col)
    {

    }

    public virtual void Update()
    {

    }

    public override void Leave()
    {
        base.Leave();

        ball.transform.localScale = Vector3.one * ball.InitialYZoom;


    }

    /// <summary>
    /// Ends a shot or center by clearing both flags, stopping trails, restoring standard gravity
    /// and emptying the shot update. It does nothing when neither flag is set.
    /// </summary>
    public void CheckShoot()
    {

        if (ball.WasShoot || ball.WasCenter)
        {
            ball.WasShoot = false;
            ball.WasCenter = false;
            ball.StopTrail();
            ball.SetGravity(true);

            ball.onShootUpdate = delegate () {


            };

        }

    }

    #region Rotation

    private Vector3 rotation = Vector3.right;

    public virtual void FixedUpdate()
    {
        if (ball.Rb.velocity != Vector3.zero)
        {
            RotateBall();
        }

        if (ball.WasShoot)
        {
            var sqrSpeed = ball.Rb.velocity.sqrMagnitude;
            if (sqrSpeed > ball.startSqrSpeedShotEffect)
            {
                // Example: threshold 600, sqrSpeed 900 and multiplier 0.2 give 900/600 × 0.2 =
                // 0.3, which is capped at 0.11. The sign terms flip when dir.x is not positive.
                var multiplierAppliedController = sqrSpeed / ball.startSqrSpeedShotEffect*ball.increaseMultiplierShotEffect;
                if (multiplierAppliedController > ball.maxCompresionShotEffect)
                    multiplierAppliedController = ball.maxCompresionShotEffect;
                var dir = ball.Rb.velocity.normalized;
                var right = RotateUp(dir);
                if (dir.x > 0)
                {
                    ball.transform.localScale = Vector3.one * ball.InitialYZoom - right * multiplierAppliedController + dir * multiplierAppliedController;

                }
                else
                {
                    ball.transform.localScale = Vector3.one * ball.InitialYZoom + right * multiplierAppliedController - dir * multiplierAppliedController;

                }
            }
            else
            {
                ball.transform.localScale = Vector3.one * ball.InitialYZoom;

            }
        }
        else
        {
            ball.transform.localScale = Vector3.one * ball.InitialYZoom;

        }

    }

    protected void RotateBall()
    {
        ball.RotateModel(ball.Rb.velocity.x * Vector3.right + ball.Rb.velocity.z * Vector3.forward, ball.rotationSpeed, true);

    }

    Vector3 RotateUp(Vector3 dir)
    {
        return Quaternion.AngleAxis(90, Vector3.forward) * dir;
    }

    #endregion
}
