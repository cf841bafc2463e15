/*
 * Runs the ball while nobody holds it. Enter picks one of three flights from the FSM data: a shot
 * (BoolData with a last toucher), a centre (BoolData3) or plain physics. It stores matching
 * callbacks in ball.onShootUpdate for FixedUpdate and in ball.onUpdate for Update. Shots and
 * centres replace Unity gravity with a per-step velocity change and damp only horizontal speed
 * through UpdateDrag. Update also re-enables the ball's collider and counts LooseTime, and a
 * collision clears the curve callback before bouncing.
 */
using UnityEngine;

public class BallState_Loose : BallState
{
    private BallEffects ballEffects;
    private float colliderCounter;

    [Range(0.0f, 1.0f)]
    public float shootDrag = 0.3f;

    private Vector3 direction = Vector3.zero;

    private float curve;
    public float combaDisminution = 1f;

    public float sqrSpeedToShootEffect = 500f;

    public float[] shootingGravity;
    [Range(0, -30)]
    public float gravityCenter = -7;
    [Range(0, 1)]
    public float centerDrag = .3f;

    [Range(0, 1)]
    private float currentGravityShoot;

    public float CurrentGravityShoot
    {
        get { return currentGravityShoot; }
    }

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);

        if (ballEffects == null)
        {
            ballEffects = GameObject.FindObjectOfType<BallEffects>();
        }

        if (IAManager.Instance != null)
        {
            IAManager.Instance.GoBallLoose();
        }

        colliderCounter = -1;

        ball.LastKickPoint = ball.transform.position.x * Vector3.right + ball.transform.position.z * Vector3.forward;

        ball.GravityCenter = gravityCenter;
        ball.LobDrag = centerDrag;

        ball.Rb.isKinematic = false;

        ball.manager.LooseTime = 0;
        ball.WasCenter = false;
        ball.WasShoot = false;
        ballEffects.superShootFx.SetActive(false);
        // Update turns the collider back on after 0.4 seconds, or earlier once the ball drops
        // below a height of 0.3.
        colliderCounter = 0.4f;

        if (data != null && data.BoolData)
        {
            if (ball.LastPlayerTouched != null && data.BoolData)
            {
                float posDif = (ball.LastPlayerTouched.transform.position - ball.LastPlayerTouched.goalPointTransform.position).sqrMagnitude;

                // Takes the first division whose threshold exceeds the squared distance from the
                // shooter to their goal point. If none does, dif equals the array length, so
                // shootingGravity needs one more entry than there are divisions. Example:
                // thresholds {25, 100} and a squared distance of 50 give index 1.
                int dif = ball.manager.shootingAreaDivisions.Length;
                for (int i = 0; i < ball.manager.shootingAreaDivisions.Length; i++)
                {
                    if (posDif < ball.manager.shootingAreaDivisions[i])
                    {
                        dif = i;
                        break;
                    }
                }

                currentGravityShoot = shootingGravity[dif];

                ball.Rb.drag = 0;
                ball.onShootUpdate = () =>
                {
                    float speed = ball.Rb.velocity.sqrMagnitude;

                    // speed becomes the fourth power of the ball's speed and is capped at
                    // 2,000,000, which is reached near 37.6 units per second. At 20 units per
                    // second it is 160,000, giving a trail time of 0.24 seconds.
                    speed *= speed;

                    var maxSpeedCalc = 2000 * 1000;

                    if (speed > maxSpeedCalc)
                    {
                        speed = maxSpeedCalc;
                    }

                    var trailTimeCalc = 3 * (speed / maxSpeedCalc);

                    
                    if (!ball.WasSuperShoot)
                    {
                        ballEffects.trail.time = trailTimeCalc;
                        ballEffects.trailSuperShoot.time = 0;
                    }
                    else
                    {
                        ballEffects.trail.time = 0;
                        ballEffects.trailSuperShoot.time = trailTimeCalc;
                        ballEffects.superShootFx.SetActive(true);
                    }

                    ball.Rb.drag = 0;

                    ball.lastShootSpeed = (ball.Rb.velocity.x * Vector3.right + ball.Rb.velocity.z * Vector3.forward).sqrMagnitude;
                    // With Unity gravity off, each physics step adds currentGravityShoot straight
                    // to the vertical velocity.
                    if (!ball.Rb.useGravity)
                    {
                        ball.Rb.AddForce(currentGravityShoot * Vector3.up, ForceMode.VelocityChange);
                    }
                    UpdateDrag(shootDrag);
                };

                ball.WasShoot = true;
            }
            else
            {
                // Reached when the shot flag is set but no player touched the ball last, so normal
                // gravity is used.
                ball.SetGravity(true);
                if (ball.Rb.velocity.sqrMagnitude < sqrSpeedToShootEffect)
                {
                    ball.StopTrail();
                }
                ball.onShootUpdate = () =>
                {
                    ball.SetGravity(true);
                };
            }
        }
        else if (data != null && data.BoolData3)
        {
            ball.WasCenter = true;
            ball.WasShoot = false;
            ball.SetGravity(false);
            ball.Rb.drag = 0;

            currentGravityShoot = gravityCenter;
            ball.onShootUpdate = () =>
            {
                ball.Rb.drag = 0;
                UpdateDrag(centerDrag);
                // There is no useGravity check here because gravity was switched off above. With
                // the default gravityCenter of -7, each physics step removes 7 from the vertical
                // speed.
                ball.Rb.AddForce(currentGravityShoot * Vector3.up, ForceMode.VelocityChange);
            };
        }
        else
        {
            SetNormal();
            ball.OnDoubleArea = false;
        }

        ball.Dribbler = null;
    }

    private void UpdateDrag(float drag)
    {
        // Keeps the vertical velocity and scales the horizontal part by 1 - drag * fixedDeltaTime;
        // drag 0.3 with a step of 0.02 gives a factor of 0.994 per step.
        ball.SetVelocity(ball.Rb.velocity.y * Vector3.up + (Vector3.right * ball.Rb.velocity.x + Vector3.forward * ball.Rb.velocity.z) * (1 - drag * Time.fixedDeltaTime));
    }

    public void SetNormal()
    {
        ball.SetGravity(true);
        ball.WasShoot = false;
        ball.WasCenter = false;

        ball.StopTrail();

        ball.onUpdate = () =>
        {

        };
        ball.onShootUpdate = () =>
        {
            ball.SetGravity(true);
        };
        ballEffects.superShootFx.SetActive(false);
    }

    public void CurveEffect(float intensity, Vector3 dir)
    {
        curve = intensity;
        direction = dir;

        ball.onUpdate = CurveBall;
    }

    public void CurveBall()
    {
        if (ball.OnGround)
        {
            // Reduces curve only while the ball is on the ground, multiplying it by the frame time
            // and combaDisminution.
            curve *= Time.deltaTime * combaDisminution;
        }
    }

    public override void Update()
    {
        if(!ball.ownCollider.enabled)
        {
            if (ball.transform.position.y < 0.3)
            {
                ball.ownCollider.enabled = true;
            }
        }

        // Counts down the 0.4 seconds set in Enter; while colliderCounter is at or below zero this
        // block is skipped.
        if (colliderCounter > 0)
        {
            colliderCounter -= Time.deltaTime;
            if (colliderCounter <= 0)
            {
                ball.ownCollider.enabled = true;
            }
        }

        ball.onUpdate.Invoke();
        base.Update();

        ball.manager.LooseTime += Time.deltaTime;
    }

    public override void Leave()
    {
        base.Leave();
        ball.ownCollider.enabled = true;
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        ball.onShootUpdate.Invoke();
    }

    public override void OnBallTriggerEnter(Collider col)
    {
    }

    public override void OnBallCollisionEnter(Collision hit)
    {
        // The curve callback is cleared on any hit, so curving stops at the first contact.
        CheckShoot();
        ball.onUpdate = () => { };

        base.OnBallCollisionEnter(hit);
        ball.Bounce();
    }
}
