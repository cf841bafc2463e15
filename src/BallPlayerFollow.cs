/*
 * Moves a Ball while a player dribbles, grabs or shows it. Init must run first: it caches the
 * rigidbody and transforms, records the ball's world scale, turns gravity off and picks a rotation
 * routine for menu or game. FixedUpdate calls the onUpdate delegate. SetNewPlayer,
 * SetGrabbingByAnimation, SetGrabbingByHand, SetMainScreenPlayer and NullUpdate swap it among a
 * no-op, NormalUpdate, snapping to ballPoint and pinning to the holding hand. UnparentBall
 * restores the scale and non-kinematic physics whenever the ball is let go.
 */
using UnityEngine;
using System.Collections;

public class BallPlayerFollow
{
    UnityEngine.Transform ballPoint;

    float maxSpeed;
    float minSpeed;

    float initialAngle = 0;

    bool followBall = false;
    bool followPlayer = false;
    bool followPlayerWalking = false;

    UnityEngine.Rigidbody rb;

    UnityEngine.Transform ballTransform;

    UnityEngine.Transform modelTransform;

    Vector3 velocity;


    Vector3 oldPos = Vector3.zero;


    Vector3 newPos;

    Vector3 lastPosition = Vector3.zero;

    /// <summary>
    /// Starts as a no-op, so FixedUpdate before any setup does nothing.
    /// </summary>
    System.Action onUpdate = () => { };


    Ball ball;
    public BallPlayerFollow(Ball b)
    {
        ball = b;

    }

    System.Action<Vector3> onBallRotationRest;

    Vector3 initialBallScale;
    public void Init(UnityEngine.Rigidbody rb, UnityEngine.Transform transform, Transform modelTransform, float maxSpeed, float minSpeed, float initialAngle, bool menuBall)
    {
        this.rb = rb;

        rb.velocity = Vector3.zero;

        this.modelTransform = modelTransform;

        // Restored later as localScale by UnparentBall; the two match because the ball has no
        // parent by then.
        initialBallScale = transform.lossyScale;

        rb.useGravity = false;

        ballTransform = transform;

        this.maxSpeed = maxSpeed;
        this.minSpeed = minSpeed;
        this.initialAngle = initialAngle;
        lastPosition = transform.position;

        if (menuBall)
        {
            onBallRotationRest = rotationMenu;

        }
        else
        {
            onBallRotationRest = rotationGame;
        }
    }

    /// <summary>
    /// Squared distance is compared with walkDistance to choose the walking or dribbling roll
    /// speed.
    /// </summary>
    void rotationGame(Vector3 distance)
    {
        if (distance.sqrMagnitude < ball.walkDistance)
        {
            ball.RotateModel(distance, ball.rotationSpeedWalking, false);
        }
        else
        {
            ball.RotateModel(distance, ball.rotationSpeedDribbling, false);
        }
    }
    /// <summary>
    /// Delegate equality matches the same method on the same instance. The result is true when
    /// there is a dribbler and onUpdate is anything other than NormalUpdate, such as a grab routine
    /// or the no-op.
    /// </summary>
    public bool IsBallGrabbed()
    {
        return !(ball.Dribbler == null || onUpdate == new System.Action(NormalUpdate));
    }

    float rotationCounter = 0;

    Vector3 ballRotation = Vector3.zero;
    /// <summary>
    /// Ignores distance and spins at a fixed 130-degree yaw, with the angle wrapping at 360.
    /// </summary>
    void rotationMenu(Vector3 distance)
    {
        rotationCounter = (rotationCounter + Time.deltaTime * ball.rotationSpeedMenu) % 360;

        ballRotation = 130 * Vector3.up + Vector3.forward * rotationCounter;


        modelTransform.rotation = Quaternion.Euler(ballRotation);

    }

    public void NullUpdate()
    {
        UnparentBall();

        onUpdate = () => { };
    }


    public void FixedUpdate()
    {
        onUpdate();
    }
    /// <summary>
    /// Distances here are squared. Inside dribblingCorrection the ball stops. Beyond 30 (about 5.5
    /// units) the dribbler is put back into GamePlayerState_Auto and the ball is released.
    /// Otherwise the velocity is the offset times speedDribblingCorrection: an offset of 2 units
    /// with a factor of 5 gives 10 units per second.
    /// </summary>
    void NormalUpdate()
    {
        if (followBall)
        {
            // A lost point ends following while onUpdate stays NormalUpdate, which then does
            // nothing until followBall is set again.
            if (ballPoint == null)
            {
                followBall = false;
            }
            else
            {
                var distance = ballPoint.position - ball.transform.position;

                var dist = distance.sqrMagnitude;
                if (dist < ball.dribblingCorrection)
                {
                    ball.SetVelocity(Vector3.zero);
                }
                else
                {
                    if (dist > 30)
                    {
                        ball.Dribbler.SetState<GamePlayerState_Auto>(null);
                        ball.Dribbler = null;
                        NullUpdate();
                    }
                    else
                    {
                        onBallRotationRest(distance);

                        ball.SetVelocity((ballPoint.position - ball.transform.position) * ball.speedDribblingCorrection);
                    }
                }
                lastPosition = ballPoint.position;
            }
            
        }
    }

    /// <summary>
    /// Snaps the ball to the point every physics step; lastPosition keeps the spot before the snap.
    /// </summary>
    void OnGrabbingMethod()
    {
        lastPosition = ballTransform.position;
        ballTransform.position = ballPoint.position;
    }
    void OnGrabbingRightHandMethod()
    {
        ball.transform.position = ball.transform.parent.position;
    }

    public void InitiateBallFollow()
    {
        if (ballPoint == null)
        {
            Debug.LogError("No estaria agarrando el ball point del ghost ball si esta aca.");
            return;
        }
        followBall = true;
    }

    public void InitiateFollow()
    {
        StartFollow();
    }

    void StartFollow()
    {
        followPlayer = true;
        oldPos = Vector3.zero;
    }

    public void StartFollowWalking()
    {
        followPlayerWalking = true;
        oldPos = Vector3.zero;
    }
    public void StopAll()
    {
        followBall = false;
        followPlayer = false;
        followPlayerWalking = false;
    }
    public void StopFollow()
    {
        followPlayer = false;
        followPlayerWalking = false;
    }

    public void ThrowBall(float height)
    {

    }

    public void KickBall(float strength, Transform t)
    {



        followPlayer = false;



    }

    IEnumerator ActualKick(float strength, Transform t, float time)
    {
        yield return new WaitForSeconds(time);

    }
    public void StopMoving()
    {
        rb.velocity = Vector3.zero;
    }

    /// <summary>
    /// The player needs a child named "finalBall" and a Human on its parent. With isGrabbing,
    /// ball.Dribbler must already be set, because the ball is parented to its right hand. The other
    /// path does not set followBall, so InitiateBallFollow is still needed before NormalUpdate
    /// moves anything.
    /// </summary>
    public void SetNewPlayer(Transform player, bool isGrabbing = false)
    {
        ballPoint = player.Find("finalBall");

        var p = player.parent.GetComponent<Human>();

        p.OnPlayerTriggerEnter(ballTransform.GetComponent<SphereCollider>());

        UnparentBall();

        if (isGrabbing)
        {
            onUpdate = OnGrabbingRightHandMethod;
            ball.ownCollider.isTrigger = true;

            ball.transform.position = ball.Dribbler.rightHand.transform.position;
            ball.transform.SetParent(ball.Dribbler.rightHand.transform);

            rb.isKinematic = true;

        }
        else
        {
            ball.SetGravity(false);
            onUpdate = NormalUpdate;
        }
    }

    public void SetGrabbingByAnimation()
    {
        UnparentBall();
        onUpdate = OnGrabbingMethod;
    }

    public void SetGrabbingByHand()
    {
        onUpdate = OnGrabbingRightHandMethod;
    }

    /// <summary>
    /// Unlike SetNewPlayer, this sets followBall itself, so the ball follows at once.
    /// </summary>
    public void SetMainScreenPlayer(Transform point)
    {
        ballPoint = point;
        followBall = true;

        UnparentBall();



        onUpdate = NormalUpdate;
    }

    private void UnparentBall()
    {
        ball.transform.SetParent(null);
        ball.transform.localScale = initialBallScale;
        ball.Rb.isKinematic = false;
    }


}
