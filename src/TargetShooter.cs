/*
 * Drives a cube through the cycle Sleeping, Getting, Passing, Returning once it is woken: it walks
 * to the ball, shoots it at Target, walks back to OriginalPosition and sleeps again. Both walks
 * use the same speed ramp and ignore height. Passing takes authority over the ball before it sets
 * the ball's velocity, and with DelegateBall set the ball passes to the other authority index
 * DELEGATE_SPAN Updates later. On reaching home the ball cube is detached, and the next player is
 * woken unless the context wakes players on input.
 */
using UnityEngine;
using System;

// This manages a single passer
public class TargetShooter : PlayerBehaviour 
{    
    public enum TargetShooterState
    {
        Sleeping,
        Getting,
        Passing,
        Returning
    }

    public TargetShooterState State;

    // Ball and thrust
    public GameObject Ball;

    /// <summary>
    /// Rigidbody of the ball, not of this cube; Passing writes its velocity.
    /// </summary>
    protected Rigidbody Rigidbody;
    public float Thrust;

    public int ClientIndex;

    public NetworkInfo BallNetworkInfo;
    public NetworkInfo PasserNetworkInfo;
    public NetworkTestContext CurrentContext;

    /// <summary>
    /// Stop radius for the return walk. Initialize raises it to MaxVelocity when MaxVelocity is at
    /// least 0.2, so the radius is never below the top speed.
    /// </summary>
    protected float Threshold = 0.2f;
    protected const float BallThreshold = 0.6f;

    // Movement and Shooting behaviour parameters
    public float Acceleration;
    public float Velocity;
    public float MaxVelocity;
    public float Dispersion;

    public Vector3 OriginalPosition;
    public GameObject Target;

    public bool DelegateBall;
    public bool ShouldDelegate;

    /// <summary>
    /// Number of Update calls between a delegating pass and the authority hand-off; ToDelegateCount
    /// counts them down.
    /// </summary>
    public const int DELEGATE_SPAN = 30;
    public int ToDelegateCount;

    /// <summary>
    /// Later clients accelerate faster: Acceleration is 0.02 for client 0 and 0.06 for client 2.
    /// The cube starts asleep.
    /// </summary>
    public void Initialize(NetworkTestContext context, int clientIndex, GameObject ball, 
        Vector3 originalPosition, GameObject target, float thrust, float maxVelocity, float dispersion, bool delegateBall)
    {
        CurrentContext = context;
        ClientIndex = clientIndex;
        this.Ball = ball;
        OriginalPosition = originalPosition;
        Target = target;
        Dispersion = dispersion;
        DelegateBall = delegateBall;
        ShouldDelegate = false;
        ToDelegateCount = 0;

        // Getting some useful components
        BallNetworkInfo = this.Ball.GetComponent<NetworkInfo>();
        PasserNetworkInfo = gameObject.GetComponent<NetworkInfo>();

        // Set the network info index from the passed in index
        PasserNetworkInfo.SetAuthorityIndex(clientIndex);

        // Some parameters for instance bahaviour
        Acceleration = 0.02f + 0.02f * clientIndex;
        Velocity = 0;
        MaxVelocity = maxVelocity;

        // Update the threshold to stop passing
        if (MaxVelocity >= Threshold)
        {
            Threshold = maxVelocity;
        }

        Thrust = thrust;
        Rigidbody = this.Ball.GetComponent<Rigidbody>();

        State = TargetShooterState.Sleeping;
    }

    public override void Wakeup()
    {
        State = TargetShooterState.Getting;
        PasserNetworkInfo.AttachCubeToLocalPlayer();
    }

    private void Update()
    {
        // Check if this was a delegated TargetShooter
        if (ToDelegateCount > 0 && ShouldDelegate)
        {
            // The countdown runs in every state, so it continues while the cube walks home or
            // sleeps. At zero, 1 - AuthorityIndex maps 0 to 1 and 1 to 0, and the hand-off happens
            // only if this context still holds the ball.
            ToDelegateCount -= 1;
            
            // Should Delegate the ball to Authority 1 pretty much immediatelly because last TargetShooter
            if (ToDelegateCount == 0)
            {
                // We should delegate umconditionally
                if (BallNetworkInfo.GetAuthorityIndex() == CurrentContext.AuthorityIndex)
                {
                    BallNetworkInfo.SetAuthorityIndex(1 - CurrentContext.AuthorityIndex);
                }

                // Stop checkign
                ShouldDelegate = false;
            }
        }

        switch (State)
        {
            case TargetShooterState.Sleeping:
                {
                    // Just Sit
                    break;
                }

            case TargetShooterState.Getting:
                {
                    // Final position should be the ball
                    Vector3 direction = new Vector3(Ball.transform.position.x, 0, Ball.transform.position.z) - gameObject.transform.position;
                    direction.y = 0;

                    // Getting ends within 0.6 of the ball on the horizontal plane; the speed
                    // resets to 0 so the next walk ramps up again.
                    if (direction.magnitude < BallThreshold)
                    {
                        State = TargetShooterState.Passing;
                        Velocity = 0;
                    }
                    else
                    {
                        // Increase Velocity
                        if (Velocity <= 0)
                        {
                            Velocity = Acceleration;
                        }
                        // Speed starts at Acceleration, is multiplied by 1 + Acceleration each
                        // frame until it reaches MaxVelocity, then holds there. With Acceleration
                        // 0.02, the first step is 0.02 × 1.02 = 0.0204.
                        Velocity = (Velocity < MaxVelocity) ? Velocity * (1.0f + Acceleration) : MaxVelocity;

                        direction.Normalize();
                        direction = direction * Velocity;
                        direction.y = 0;

                        gameObject.transform.position += direction;
                    }

                    break;
                }

            // Passing lasts a single Update: it fires the ball and moves straight to Returning.
            case TargetShooterState.Passing:
                {
                    float X = Target.transform.position.x - Ball.transform.position.x;
                    float Z = Target.transform.position.z - Ball.transform.position.z;

                    // X and Z are scaled by separate random factors in [1, 1 + Dispersion], so a
                    // Dispersion of 0.5 lengthens each by up to half.
                    if (Dispersion > 0.0f)
                    {
                        X *= 1 + UnityEngine.Random.value * Dispersion;
                        Z *= 1 + UnityEngine.Random.value * Dispersion;
                    }

                    // The lift is a tenth of |X + Z|: X 6 and Z 4 give (6, 1, 4) before
                    // normalizing. After normalizing, the speed always equals Thrust, and when X
                    // and Z cancel the shot is flat.
                    var DirectionToShoot = new Vector3(X, Mathf.Abs((X + Z) / 10), Z);
                    DirectionToShoot.Normalize();

                    CurrentContext.TakeAuthorityOverObject(BallNetworkInfo);
                    Rigidbody.velocity = DirectionToShoot * Thrust; 

                    State = TargetShooterState.Returning;

                    // Arming delegation here starts the countdown at the top of the following
                    // Updates.
                    if (DelegateBall)
                    {
                        ToDelegateCount = DELEGATE_SPAN;
                        ShouldDelegate = true;
                    }
                    break;
                }

            case TargetShooterState.Returning:
                {
                    Vector3 direction = OriginalPosition - gameObject.transform.position;
                    direction.y = 0;

                    if (direction.magnitude < Threshold)
                    {
                        State = TargetShooterState.Sleeping;
                        Velocity = 0;

                        // Stop Targeting (Only this Cube)
                        BallNetworkInfo.DetachCubeFromPlayer();

                        // Without input-driven waking, finishing the return wakes the next player,
                        // which chains the passers one after another.
                        if (!CurrentContext.WakesNextPlayerOnInput)
                        {
                            CurrentContext.WakeNextPlayer();
                        }
                    }
                    else
                    {
                        // Increase Velocity
                        if (Velocity <= 0)
                        {
                            Velocity = Acceleration;
                        }
                        Velocity = (Velocity < MaxVelocity) ? Velocity * (1.0f + Acceleration) : MaxVelocity;

                        direction.Normalize();
                        direction = direction * Velocity;
                        direction.y = 0;

                        gameObject.transform.position += direction;
                    }
                    
                    break;
                }
        }
    }
}
