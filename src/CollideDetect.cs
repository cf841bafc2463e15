/*
 * Body-part zone of a GamePlayer, named by Where, that decides what happens when the ball touches
 * it. Trigger stay, collision enter and CollideDetectNoTrigger all route to OnTriggerEnter. There,
 * a ball below a speed threshold that the player may touch is caught, deflects off with a hit,
 * bounces, or is received. Failing that, a dribbler of the other team may be robbed. A loose-ball
 * grab also turns the body toward the ball for 0.2 seconds through LateUpdate.
 */
using UnityEngine;
public class CollideDetect : MonoBehaviour
{
    private Collider trigger;

    private bool rotationAllowed = false;
    private Transform ballObj;

    [Header("Head - Chest -Pants - Feet - Hands")]
    public string Where = string.Empty;

    public GamePlayer player;

    private Animator animator;


    /// <summary>
    /// Compared with squared velocity, so the threshold speed is about 33.2.
    /// </summary>
    float snapingVelocity = 1100;

    private void Awake()
    {
        animator = transform.parent.parent.GetComponent<Animator>();
    }
    private void Start()
    {
        trigger = transform.GetComponent<BoxCollider>();
        player = transform.parent.parent.parent.GetComponent<GamePlayer>();

    }
    /// <summary>
    /// Yaw-only turn toward the ball, blending from this zone's rotation at 12 times deltaTime and
    /// written to the model two levels up.
    /// </summary>
    private void LateUpdate()
    {
        if (rotationAllowed)
        {
            Vector3 vec = ballObj.position - transform.position;
            vec.y = 0;
            Quaternion endRotation = Quaternion.LookRotation(vec);

            transform.parent.parent.rotation = Quaternion.Slerp(transform.rotation, endRotation, Time.deltaTime * 12);
        }
    }

    /// <summary>
    /// The contact is re-evaluated on every physics step while the ball overlaps.
    /// </summary>
    public void OnTriggerStay(Collider other)
    {
        OnTriggerEnter(other);
    }

    public void OnCollisionEnter(Collision collision)
    {
        OnTriggerEnter(collision.collider);
    }

    public void OnTriggerEnter(Collider other)
    {
        // Covers contacts that arrive before Start has run.
        if (player == null)
        {
            player = transform.parent.parent.parent.GetComponent<GamePlayer>();
        }

        if (Where != string.Empty && other.tag == "Ball")
        {
            if (player.manager.Ball.Rb.velocity.sqrMagnitude < snapingVelocity)
            {
                var eball = player.manager.Ball;
                if (!(player.CurrentState is GamePlayerState_WaitAnimation || player.CurrentState is GamePlayerState_Saving))
                {
                    if (player.CanTouchBall && !(eball.CurrentState is BallState_OutOfBounds))
                    {
                        if (eball.CurrentState is BallState_Loose && !player.Rb.useGravity)
                        {
                            SimpleGameManager.Instance.ballSolver.OnGrabLooseBall();
                            ballObj = other.transform;
                            rotationAllowed = true;
                            Invoke("StopRotation", .2f);

                            // Without priority, hand zones fall back to body parts: HandsDown
                            // becomes Feet, HandsMiddle Chest and HandsUp Head.
                            bool hasPriority = player.manager.IsOnArea(eball.transform.position, player.CourtSide == -1, false);

                            string whereToTouch = Where;
                            if (!hasPriority)
                            {
                                if (Where.Contains("Hands"))
                                {
                                    if ("HandsDown" == Where)
                                    {
                                        whereToTouch = "Feet";
                                    }
                                    else if ("HandsMiddle" == Where)
                                    {
                                        whereToTouch = "Chest";
                                    }
                                    else if ("HandsUp" == Where)
                                    {
                                        whereToTouch = "Head";
                                    }

                                }

                            }

                            var ballSpeedMagnitude = eball.Rb.velocity.sqrMagnitude;

                            Debug.Log("velMag " + ballSpeedMagnitude + " ballSpeedResistance" + player.ballSpeedResistance + " wasshoot" + eball.WasShoot + " " + Where);

                            // A hand catch with priority makes the ball kinematic in dribbling
                            // state and moves the player to GoalKeeperGrabbing once the receive
                            // ends.
                            if (Where.Contains("Hands") && hasPriority)
                            {
                                player.Mover.SetAnimationMethod(-1);
                                player.AnimationDemo.ForceAnimation("Receive" + whereToTouch);
                                eball.SetState<BallState_Dribbling>(new FSMData(player) { BoolData = true });
                                eball.Rb.isKinematic = true;
                                player.RecibeBall(delegate { player.SetState<GamePlayerState_GoalKeeperGrabbing>(); }, true, false);
                            }
                            else
                            {
                                if (eball.WasShoot)
                                {
                                    // Either the shot's squared speed beats ballSpeedResistance,
                                    // or the kicker has Iidd 0, is on the other team and the
                                    // squared speed is over 20. Both cases also need the kicker
                                    // within about 14.1 units (squared 200). The ball is then
                                    // halved in speed and the hit animation follows the zone.
                                    if ((eball.WasShoot && player.ballSpeedResistance < ballSpeedMagnitude && eball.LastPlayerTouched != null && (eball.LastPlayerTouched.transform.position - eball.transform.position).sqrMagnitude < 200) || (eball.LastPlayerTouched != null && eball.LastPlayerTouched.Iidd == 0 && player.GetTeam() != eball.LastPlayerTouched.GetTeam() && (eball.LastPlayerTouched.transform.position - eball.transform.position).sqrMagnitude < 200 && ballSpeedMagnitude > 20))
                                    {
                                        eball.Rb.velocity *= .5f;
                                        EventManager.TriggerEvent("hitByBall", EventManager.Instance.GetEventData(player, 0));

                                        if (Where != "Feet")
                                        {
                                            player.GetHitByBall(Where);
                                        }
                                        else
                                        {
                                            player.GetHit("getting Hit");
                                        }


                                        eball.SetLastPlayerTouchOnly(player);
                                        eball.CurrentState.CheckShoot();
                                        return;
                                    }
                                }


                                // A shot still fast enough and near its kick point bounces off
                                // with playerBounceMultiplier instead of being received.
                                if (eball.WasShoot && player.ballSpeedControl < ballSpeedMagnitude)
                                {
                                    var distance = eball.LastKickPoint - eball.transform.position;

                                    if (distance.sqrMagnitude < player.ballDistanceControl)
                                    {
                                        player.manager.Ball.Rb.velocity *= player.manager.Ball.playerBounceMultiplier;

                                        eball.SetLastPlayerTouchOnly(player);
                                        player.GetHit("Receive_03");
                                        eball.CurrentState.CheckShoot();
                                        return;
                                    }
                                }

                                // Half of foot receives use the alternate Feet2 state.
                                if (whereToTouch == "Feet")
                                {
                                    if (Random.Range(0f, 1f) < .5f)
                                    {
                                        whereToTouch = "Feet2";
                                    }
                                }

                                player.Mover.SetAnimationMethod(-1);

                                var run = string.Empty;
                                // Above a squared speed of 2, chest and head receives get the
                                // Speed suffix, e.g. ReceiveChestSpeed.
                                if (player.Rb.velocity.sqrMagnitude > 2)
                                {
                                    if (whereToTouch == "Chest" || whereToTouch == "Head")
                                    {
                                        run += "Speed";
                                    }
                                }

                                player.AnimationDemo.ForceAnimation("Receive" + whereToTouch + run);
                                // The flag tests the raw zone, so hand zones mapped to Feet and
                                // the Feet2 variant still pass true only when Where is Feet.
                                player.RecibeBall(null, Where == "Feet");
                            }

                        }
                        else if (player.allowWalkSteal && eball.Dribbler != null && eball.Dribbler.GetTeam() != player.GetTeam() && !(eball.Dribbler.CurrentState is GamePlayerState_DodgeAir) && !(eball.Dribbler.CurrentState is GamePlayerState_Dodge) && player.manager.CheckGoalkeeperHit(eball.Dribbler))
                        {
                            // The steal needs the ball within walkStealSqrDistance and the player
                            // moving toward it, with a cosine over 0.3 (within about 72.5
                            // degrees).
                            if ((eball.transform.position - player.transform.position).sqrMagnitude < player.manager.walkStealSqrDistance)
                            {
                                if (Vector3.Dot(player.Rb.velocity.normalized, (eball.transform.position - player.transform.position).normalized) > .3f)
                                {
                                    eball.Dribbler.GetHit("getting Hit");
                                    eball.SetState<BallState_Loose>();

                                }
                            }
                        }

                        // Reached after a plain receive or steal attempt; the hit and bounce paths
                        // call it before returning.
                        eball.CurrentState.CheckShoot();
                    }
                }
            }

        }
    }

    /// <summary>
    /// Called through Invoke 0.2 seconds after a loose-ball grab.
    /// </summary>
    private void StopRotation()
    {
        rotationAllowed = false;
    }

    public void OnTriggerExit(Collider other)
    {
        if (Where != string.Empty && other.tag == "Ball")
        {
        }
    }
}
