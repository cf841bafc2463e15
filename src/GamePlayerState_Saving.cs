/*
 * Runs one goalkeeper save as a state of the player's state machine. Enter reads the time until
 * the ball arrives and its predicted position from the FSMData. It sorts the save into a sideways
 * dive or a centred block, and into top, middle or bottom bands, then picks an animation, a jump
 * impulse and a capped horizontal throwVector. FixedUpdate applies that sideways velocity until
 * timerToEngageBall runs out, while Update handles slow motion, landing and leaving the state.
 * OnPlayerTriggerEnter decides between catching, deflecting or pushing the ball up, and
 * AddToGround brings the keeper back to floor height and queues the landing animation.
 */
using UnityEngine;
using System;

public class GamePlayerState_Saving : GamePlayerState
{

    /// <summary>
    /// For a bottom save, the seconds AddToGround counts down before it queues the landing
    /// animation.
    /// </summary>
    public float downThrowTime = 0.7f;
    /// <summary>
    /// Horizontal speeds used to build throwVector: speedBottom scales the unit direction alone,
    /// while speedMiddle, speed and centerSpeed also scale the distance to the predicted ball
    /// point.
    /// </summary>
    public float speedBottom = 4f;
    public float speedMiddle = 2f;
    public float speed = 1f;
    public float centerSpeed = 2.4f;
    public float duration = 0.4f;
    public float coolDownDuration = 10.7f;
    /// <summary>
    /// Extra height, as fractions of playerHeight, added to the ball height when asking for a jump
    /// strength; the middle value is used for middle dives and the high value for top dives.
    /// </summary>
    public float sideJumpOffset = 0.8f;
    public float sideJumpOffsetMiddle = 0.5f;
    public float sideJumpOffsetHigh = 2.5f;
    Vector3 tackleDirection = Vector3.zero;
    /// <summary>
    /// Half the sideways width, in world units, of the band across the shot line where the ball
    /// counts as centred.
    /// </summary>
    public float centerRadius = 0.5f;

    /// <summary>
    /// Lowest upward speed a middle dive gets when its computed jump strength is positive but
    /// smaller.
    /// </summary>
    public float middleJumpMinimunStrenght = 3f;
    /// <summary>
    /// Caps on the length of throwVector, chosen by save type; maxCenterStaySpeed is the cap for
    /// low centred blocks.
    /// </summary>
    public float maxThrowSpeed = 10f;
    public float maxMiddleThrowSpeed = 4;
    public float maxThrowSpeedDown = 7f;
    public float maxCenterThrowSpeed = 10f;
    public float maxCenterStaySpeed = 1f;
    public bool slowMotion = true;
    /// <summary>
    /// When set, the first selection debug object is shown at the predicted ball position.
    /// </summary>
    public bool anticipationDebug = true;
    /// <summary>
    /// Compared against the ball's squared speed, so 50 allows catches below about 7.07 units per
    /// second.
    /// </summary>
    public float catchSpeed = 50f;
    public float forceAddToGroundTimeTop = 10f;
    public float forceAddToGroundTimeMiddle = 10f;
    public float forceAddToGroundTimeDown = 1.06f;
    public float timeAfterContactBrake = 0.5f;
    /// <summary>
    /// Threshold on the dot product between the shot direction and the keeper-to-ball direction;
    /// below it the save is a back throw.
    /// </summary>
    public float backThrowDot = 0.2f;

    // how far up is the ball to be defined as top or middle
    [Range(0, 1)]
    public float heightAnimation1 = 0.35f;

    [Range(0, 1)]
    public float heightAnimation2 = 0.7f;

    /// <summary>
    /// Squared distance from the last kick point inside which a low difficulty makes the keeper
    /// only clear off the chest; 150 is about 12.2 units.
    /// </summary>
    public float reactionSqrDistance = 150;


    bool hasJustEntered = false;
    float timeLeft; //time left before finishing this state and going to the next one
    float coolDownTimeLeft; //cool down time left  
    bool touchTheBall = false;
    bool centered = false;  //keeper should throw the ball to its center in case the ball is too close
    bool saveDirection = false;
    bool backThrow = false;

    /// <summary>
    /// Set when the ball is predicted outside the court bounds on the keeper's side, or for a
    /// backward block; while set, a ball contact cannot become a catch.
    /// </summary>
    bool forcedBounce = false;
    bool middleCenter = false;
    bool highSave = false;

    Vector3 nextKeyVector = Vector3.zero;  //vector to NEXT
    float nextKeyDistance = 0f; //distance

    /// <summary>
    /// Slow-motion countdown in scaled seconds, starting at half the engage time.
    /// </summary>
    float debugTime = 0f;

    /// <summary>
    /// Take-off height that GroundCondition measures its 1.6 unit margin from.
    /// </summary>
    float initialY;

    bool forceSlowMotion = false;
    /// <summary>
    /// Half-width of the random amount added to the jump strength in Enter; zero gives the same
    /// jump every time.
    /// </summary>
    float jumpStrengthRandomOffset;
    public float JumpStrengthRandomOffset
    {
        get { return jumpStrengthRandomOffset; }
        set { jumpStrengthRandomOffset = value; }
    }
    /// <summary>
    /// Horizontal velocity that FixedUpdate applies while timerToEngageBall is not negative.
    /// </summary>
    Vector3 throwVector = new Vector3();
    /// <summary>
    /// Cap on the length of throwVector chosen in Enter; zero means the keeper does not move
    /// sideways.
    /// </summary>
    float currentMaxThrow;

    /// <summary>
    /// One-shot flag for the backward block: the next ball contact that skips the catch branch gets
    /// 7 units per second upward.
    /// </summary>
    bool pushUp = false;
    bool brakeOnTime;
    /// <summary>
    /// Seconds of sideways movement left; it starts from the FSMData float, is replaced per save
    /// type in Enter and is zeroed on landing.
    /// </summary>
    float timerToEngageBall;
    bool catchBall = false;
    /// <summary>
    /// Countdown that only low centred blocks use to leave the state once it drops below zero.
    /// </summary>
    float counterForce = 0;
    bool centerDown = false;
    /// <summary>
    /// -1 marks a jumping save that lands through physics, a positive value is the countdown for
    /// saves that stay down, 0 is set by a ball touch, and 999 marks a landing that is already
    /// queued.
    /// </summary>
    float downThrowCounter= 0;
    bool alreadyHit = false;
    public float fakeAirBrake;
    bool jump;
    bool waitingAnimation = false;
    string currentAnimationName = string.Empty;
    bool bottomSave;
    bool middleThrow;
    /// <summary>
    /// Either empty or " grab", appended to animation names so later cross-fades keep the grab
    /// version after a catch.
    /// </summary>
    string grabString = string.Empty;

    /// <summary>
    /// Plans the whole save from data: FloatData is the time until the ball arrives and Vector3Data
    /// is its predicted position, so data must not be null even though it defaults to null.
    /// </summary>
    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        backThrow = false;
        touchTheBall = false;
        middleThrow = false;
        waitingAnimation = false;
        pushUp = false;
        grabString = string.Empty;
        // The owning GamePlayer is looked up from the parents once and reused on later entries.
        if (player == null) player = GetComponentInParent<GamePlayer>();
        float jumpAuxMiddle = 0;
        highSave = false;
        middleCenter = false;

        currentAnimationName = string.Empty;
        forcedBounce = false;
        timerToEngageBall = data.FloatData;
        hasJustEntered = true;
        // Slow motion is forced in the second period after game time 5600 when the two scores
        // differ by at most one.
        forceSlowMotion = player.manager.IsSecondTime()
            && player.manager.GameTime > 5600 && !(Math.Abs(player.manager.Score[0] - player.manager.Score[1])>1);
        
        // Slow motion starts halfway to the ball; an engage time of 1.2 seconds starts it after
        // 0.6.
        debugTime = timerToEngageBall * 0.5f;
        brakeOnTime = false;
        catchBall = false;
        alreadyHit = false;
        jump = false;
        centerDown = false;
        bottomSave = false;
        // Motion from the previous state is cleared so the jump impulse below starts from rest.
        player.Rb.velocity = Vector3.zero;
        // The integer overload of Random.Range excludes its upper bound, so Random.Range(1, 2) is
        // 1. This branch is therefore taken only when the difficulty value is below 1 and the shot
        // came from within reactionSqrDistance. The keeper then only clears the ball off the chest
        // and does not move.
        if ((int)Singleton<matchData>.Instance.difficulty < UnityEngine.Random.Range(1, 2) && (player.manager.Ball.LastKickPoint - player.transform.position).sqrMagnitude < reactionSqrDistance)
        {
            centered = true;
            player.AnimationDemo.ForceAnimation("clear chest ball");
            currentMaxThrow = 0f;
            WaitAnimation(true);
            timerToEngageBall = 0;
            return;
        }
        else
        {
            Debug.Log("lastkick pos " + player.manager.Ball.LastKickPoint);
            // The shot direction is flattened onto the ground plane before normalising, so the
            // kick height does not tilt the side tests below.
            Vector3 centerBallDirection = (player.manager.Ball.LastKickPoint - player.transform.position);
            centerBallDirection = Vector3.right * centerBallDirection.x + Vector3.forward * centerBallDirection.z;
            centerBallDirection = centerBallDirection.normalized;
            Vector3 ballPositionToTime = data.Vector3Data;
            Vector3 normalized = centerBallDirection.normalized;
            Vector3 vector = this.ToRight(normalized).normalized;




            // Two points beside the keeper, centerRadius to each side across the shot direction,
            // bound the centred band.
            Vector3 vector2 = this.player.transform.position + vector * this.centerRadius;
            Vector3 vector3 = this.player.transform.position - vector * this.centerRadius;
            // CorrectPosition may move the predicted point back to the keeper's own x and set
            // forcedBounce; the centred flag it also sets is recomputed from the side tests below.
            ballPositionToTime = this.CorrectPosition(ballPositionToTime, ballPositionToTime - this.player.transform.position, centerBallDirection);
            this.nextKeyVector = ballPositionToTime - this.player.transform.position;
            Vector3 vec = ballPositionToTime.x * Vector3.right + ballPositionToTime.z * Vector3.forward - vector2;
            Vector3 vec2 = ballPositionToTime.x * Vector3.right + ballPositionToTime.z * Vector3.forward - vector3;


            Debug.DrawLine(this.player.transform.position, ballPositionToTime, Color.blue);
            // The ball is centred when it lies inside both side points. With centerRadius 0.5, a
            // ball 0.3 to the right gives negative dots against both points, so it is centred. At
            // 0.7 to the right the first dot turns positive and it is not centred.
            float num = Vector3.Dot(vector, vec.normalized);
            float num2 = Vector3.Dot(vector * -1f, vec2.normalized);
            centered = !(num >= 0f || num2 >= 0f);
            // For a keeper at height zero and backThrowDot 0.2, a ball whose ground direction is
            // more than about 78 degrees off the shot line is a back throw.
            backThrow = Vector3.Dot(normalized, (ballPositionToTime.x * Vector3.right + ballPositionToTime.z * Vector3.forward - this.player.transform.position).normalized) < this.backThrowDot;
            Debug.Log("backthrow " + backThrow);




            // The distance is taken from the full 3D offset, including height, before the vector
            // becomes a unit ground direction.
            nextKeyDistance = this.nextKeyVector.magnitude;
            this.nextKeyVector = this.nextKeyVector.x * Vector3.right + Vector3.forward * this.nextKeyVector.z;
            this.nextKeyVector = this.nextKeyVector.normalized;

            Vector3 vecForward;
            // Sideways dives face across the ball direction, flipped so the facing's x sign
            // matches CourtSide; centred and back saves keep the current model facing.
            if (!centered && !backThrow)
            {
                vecForward = ToRight(nextKeyVector).normalized;
                if (vecForward.x * player.CourtSide < 0)
                {
                    vecForward *= -1;
                }
                player.LookAtDirection(vecForward);
            }
            else
                vecForward = player.modelTransform.forward;


            if (anticipationDebug)
            {
                player.manager.selectionDebugObject[0].GetComponent<MeshRenderer>().enabled = true;
                player.manager.selectionDebugObject[0].transform.position = ballPositionToTime;
            }
            // saveDirection is true when the ball direction has a positive part along the right of
            // the facing; a ball straight ahead gives false.
            saveDirection = CalculateSaveDir(vecForward, nextKeyVector);
            Debug.Log("saveDirection " + saveDirection);

            counterForce = 100;
            downThrowCounter = -1;
            if (!centered && !backThrow)
            {
                Debug.Log("ball position " + ballPositionToTime.y + " A:" + player.playerHeight * heightAnimation2 + " B:" + player.playerHeight * heightAnimation1);
                // Dive height bands: with playerHeight 1.8 the limits are 1.26 and 0.63, so a ball
                // at 1.0 takes the middle dive.
                if (ballPositionToTime.y > player.playerHeight * heightAnimation2)
                {



                    currentAnimationName = player.AnimationDemo.SetSaving(saveDirection, "Top Right Save", "Top Left Save");

                    bottomSave = false;
                    highSave = true;
                }
                else if (ballPositionToTime.y > player.playerHeight * heightAnimation1)
                {
                    middleThrow = true;
                    currentAnimationName = player.AnimationDemo.SetSaving(saveDirection, "Goalkeeper Diving Save R", "Goalkeeper Diving Save L");

                    bottomSave = false;

                    jumpAuxMiddle = middleJumpMinimunStrenght;
                }
                else
                {
                    // Low balls take the fast variant when the horizontal distance is 17 squared
                    // units or more, roughly 4.1 units.
                    float sqrDown = ((ballPositionToTime.x * Vector3.right + ballPositionToTime.z * Vector3.forward) - player.transform.position).sqrMagnitude;
                    Debug.Log("sqrdown " + sqrDown);
                    if (sqrDown< 17)
                    { currentAnimationName = player.AnimationDemo.SetSaving(saveDirection, "Bottom Right Save", "Bottom Left Save"); }
                    else
                    {
                        currentAnimationName = player.AnimationDemo.SetSaving(saveDirection, "Bottom Right Save Fast", "Bottom Left Save Fast");
                    }
                    bottomSave = true;
                    // Bottom saves do not jump; their landing is timed instead by this countdown
                    // in AddToGround.
                    downThrowCounter = downThrowTime;

                }

            }

            // being able to get out of this state
            timeLeft = duration;
            coolDownTimeLeft = coolDownDuration;
            // Area colliders go off and block colliders on for the save; Leave turns the block
            // colliders off again.
            player.enableAreaColliders(false);
            player.enableBlockColliders(true);

            // Only saves that are not bottom saves get a jump impulse, and gravity is switched on
            // only for the sideways dives among them.
            if (!bottomSave)
            {
                
                float sideJump = 0f;
                if (!centered)
                {
                    if (bottomSave)
                    {
                        sideJump = player.playerHeight * sideJumpOffset;
                    }
                    else if (middleThrow)
                    {
                        sideJump = player.playerHeight * sideJumpOffsetMiddle;
                    }
                    else
                    {
                        sideJump = player.playerHeight * sideJumpOffsetHigh;
                    }

                    player.SetGravity(true);
                }
                // The jump strength is asked for the time to the ball and the ball height plus the
                // side offset, then jittered by up to jumpStrengthRandomOffset either way; centred
                // saves add no side offset.
                float jumpStr = player.GetJumpStrenghToTime(timerToEngageBall, ballPositionToTime.y + sideJump) + UnityEngine.Random.Range(-jumpStrengthRandomOffset, jumpStrengthRandomOffset);
                Debug.Log("jumpStr " + jumpStr + " jumpStrengthRandomOffset" + jumpStrengthRandomOffset);

                if (jumpStr > 0)
                {
                    jump = true;
                    initialY = player.transform.position.y;
                    // Clamping at zero measures GroundCondition's margin from at least floor
                    // level.
                    if (initialY < 0) initialY = 0;
                    // Middle dives get at least the minimum strength: a computed 2 becomes 3 with
                    // the defaults.
                    if (middleThrow && jumpStr < jumpAuxMiddle)
                    {
                        jumpStr = jumpAuxMiddle;
                        Debug.Log("jump correction");
                    }
                    Debug.Log("auxMiddle " + jumpStr);
                    player.Rb.velocity += jumpStr * Vector3.up;
                }
                else
                {
                    // With no upward impulse, the save lands on the same timer a bottom save uses.
                    downThrowCounter = downThrowTime;
                }

            }
            else
            {
                Debug.Log("not jump ");
            }

            if (bottomSave)
            {
                currentMaxThrow = maxThrowSpeedDown;
            }
            else if(middleThrow)
            {
                currentMaxThrow = maxMiddleThrowSpeed;
            }
            else
            {
                currentMaxThrow = maxThrowSpeed;

            }
            centerDown = false;
            // Centred and back saves replace the cap and choose a block from the ball height,
            // using the dive bands raised by 0.5 units.
            if (centered || backThrow)
            {
                currentMaxThrow = maxCenterThrowSpeed;
                // A forced bounce on a centred save means the ball is out of reach sideways, so
                // the keeper only clears off the chest and stays in place.
                if (forcedBounce && !backThrow)
                {


                    player.AnimationDemo.ForceAnimation("clear chest ball");
                    currentMaxThrow = 0f;
                    WaitAnimation(true);
                    timerToEngageBall = 0;
                }
                else
                {
                    Debug.Log("BALLPOSITION TO TIME " + ballPositionToTime.y);
                    if (ballPositionToTime.y > player.playerHeight * heightAnimation2 + 0.5f)
                    {
                        centerDown = false;
                        // Top blocks use a fixed movement window of 1.06 seconds instead of the
                        // predicted time.
                        timerToEngageBall = 1.06f;


                        Debug.Log("ball height to time " + ballPositionToTime.y + " / " + ((player.playerHeight * heightAnimation2) + 2.1f));
                        // The backward block is chosen when the ball is at or behind the keeper
                        // along the court-side x axis and at least 2.1 units above the top band.
                        // It sets forcedBounce to skip catching and pushUp to lift the ball on
                        // contact.
                        if (ballPositionToTime.x * player.CourtSide <= player.transform.position.x * player.CourtSide && ballPositionToTime.y >= ((player.playerHeight * heightAnimation2) + 2.1f))
                        {
                            forcedBounce = true;
                            currentAnimationName = player.AnimationDemo.SetCenterBlockingBack();
                            pushUp = true;
                        }
                        else
                        {

							currentAnimationName = player.AnimationDemo.SetCenterBlocking();
                        }

                        Debug.Log("c" + timerToEngageBall);
                    }
                    else if (ballPositionToTime.y > player.playerHeight * heightAnimation1 + 0.5f)
                    {
                        centerDown = false;
                        timerToEngageBall = 1f;
                        middleCenter = true;
                        // Only the vertical part of nextKeyVector is kept, which is zero after the
                        // flattening above, so a middle block's throwVector is zero.
                        SetCenterMiddleAnimation(ballPositionToTime);
                        Debug.Log("d" + timerToEngageBall);


                    }
                    else
                    {
                        // Low centred blocks stay in place: the movement time is zero and the
                        // state ends a second later through counterForce in Update.
                        centerDown = true;
                        counterForce = 1;
                        timerToEngageBall = 0;
                        // Within about 2.2 units (5 squared) the plain chest clear is forced at
                        // once; farther out a left or right chest clear is chosen.
                        if (((ballPositionToTime.x * Vector3.right + ballPositionToTime.z * Vector3.forward) - player.transform.position).sqrMagnitude < 5)
                        {
                            player.AnimationDemo.ForceAnimation("clear chest ball");
                        }
                        else
                        {
                            currentAnimationName = player.AnimationDemo.SetSaving(saveDirection, "clear chest ball R", "clear chest ball L");
                        }
                        Debug.Log("e" + timerToEngageBall);
                        brakeOnTime = true;
                        currentMaxThrow = maxCenterStaySpeed;
                    }




                }
            }
            player.AnimationDemo.Animator.SetBool("CanSave", false);
            // throwVector is built from the flattened unit direction; centred saves scale it by
            // distance and centerSpeed unless forcedBounce stopped them.
            if (centered)
            {

                if (forcedBounce)
                {
                    throwVector = Vector3.zero;
                }
                else
                {
                    throwVector = nextKeyVector * nextKeyDistance * centerSpeed;
                }
            }
            else
            {
                if (bottomSave)
                {
                    // Bottom saves move at the fixed speedBottom whatever the distance.
                    throwVector = nextKeyVector * speedBottom;
                }
                else if(middleThrow)
                {
                    // Example: 3 units away with speedMiddle 2 gives 6, which the clamp below cuts
                    // to maxMiddleThrowSpeed 4.
                    throwVector = nextKeyVector * nextKeyDistance * speedMiddle;
                }
                else
                {
                    throwVector = nextKeyVector * nextKeyDistance * speed;
                }
                

            }

            float val = throwVector.magnitude;
            Debug.Log("THROW VALUE " + val);

            // The clamp keeps the direction and only shortens the vector; a cap of zero removes
            // all sideways movement.
            if (val > currentMaxThrow)
            {
                throwVector = throwVector.normalized * currentMaxThrow;
                Debug.Log("MAX THROW SPEED CLAMP " + currentMaxThrow);
            }
            // If the keeper's x after twice the engage time would pass the court edge on its side,
            // forcedBounce is set. Example for side 1: x 2, throw x -3, time 0.5 and a left edge
            // at 0 gives 2 - 3 = -1, which is past the edge.
            if (player.CourtSide == 1)
            {
                if ((player.transform.position.x + throwVector.x * timerToEngageBall * 2) <= player.manager.courtBoundsBottomLeft.transform.position.x)
                {
                    forcedBounce = true;
                }
            }
            else
            {
                if ((player.transform.position.x + throwVector.x * timerToEngageBall * 2) >= player.manager.courtBoundsTopRight.transform.position.x)
                {
                    forcedBounce = true;
                }
            }

            float goalPointX = player.manager.players[(player.GetTeam()+1)%2][0].getGoalPoint().x;
            if (!centerDown)
            {
                if(centered)
                {
                    Debug.Log("centerStr " + throwVector.x * player.CourtSide);
                    // A centred block moving faster than 1.3 units per second along the court-side
                    // direction switches to the forward block animation.
                    if (throwVector.x * player.CourtSide > 1.3f)
                    {
                        if (!middleCenter)
                        {
                            Debug.Log("b"+ timerToEngageBall);
                            currentAnimationName = player.AnimationDemo.SetCenterBlockingForward();
                        }
                        else
                        {
                            Debug.Log("a");
                            timerToEngageBall = 0.62f;
                            currentAnimationName = player.AnimationDemo.SetCenterMiddleBlockingForward();
                        }
                    }


                }



            }


            Debug.Log("ANIMATION NAME " + currentAnimationName + " centered " + centered);
            // Sideways dives get a 4 second movement window, which AddToGround zeroes once the
            // keeper lands.
            if (!centered)
            {
                timerToEngageBall = 4;
            }



        }
    }






    void SetCenterMiddleAnimation(Vector3 ballPositionToTime)
    {
        currentAnimationName = player.AnimationDemo.SetCenterMiddle();
        nextKeyVector = nextKeyVector.y * Vector3.up;
    }
    /// <summary>
    /// Returns Dot(A, B) / |B|² times B, the projection of toProjectA onto toBeProjectedB, and zero
    /// for a zero B so that it never divides by zero. Example: (2,1,0) onto (3,0,0) gives 6/9 of B,
    /// which is (2,0,0).
    /// </summary>
    private Vector3 ProjectVector(Vector3 toProjectA, Vector3 toBeProjectedB)
    {
        if (toBeProjectedB == Vector3.zero) return Vector3.zero;
        float a = Vector3.Dot(toProjectA, toBeProjectedB);
        float b = toBeProjectedB.x * toBeProjectedB.x + toBeProjectedB.y * toBeProjectedB.y + toBeProjectedB.z * toBeProjectedB.z;
        return (a / b) * toBeProjectedB;
    }

    /// <summary>
    /// If the predicted point lies beyond the court edge on the keeper's side, it is replaced by
    /// the same height and z at the keeper's own x, and centered and forcedBounce are set;
    /// otherwise the point comes back unchanged. Side 1 checks the bottom-left bound and any other
    /// side checks the top-right bound.
    /// </summary>
    private Vector3 CorrectPosition(Vector3 ballPositionToTime, Vector3 shooterGK, Vector3 vecToBallFuturePos)
    {
        if(player.CourtSide ==1) 
        {
            if (ballPositionToTime.x < player.manager.courtBoundsBottomLeft.position.x)
            {
                Debug.Log("correct Position left");
                centered = forcedBounce = true;
                return ballPositionToTime.y * Vector3.up+ ballPositionToTime.z * Vector3.forward+Vector3.right* player.transform.position.x;
            }
        }
        else
        {
            if(ballPositionToTime.x > player.manager.courtBoundsTopRight.position.x)
            {
                Debug.Log("correct Position right");
                centered = forcedBounce = true;
                return ballPositionToTime.y * Vector3.up + ballPositionToTime.z * Vector3.forward + Vector3.right * player.transform.position.x;
            }
        }
        return ballPositionToTime;
    }



    #region API

    public override bool CanBeSwitchTo()
    {
        return false;
    }

    /// <summary>
    /// Undoes Enter's side effects; area colliders come back only for a centred save that did not
    /// catch the ball.
    /// </summary>
    public override void Leave()
    {
        base.Leave();
        player.AnimationDemo.SetNormalSpeed();
        // The initial time scale is restored whenever slow motion could have been active, so
        // leaving early does not leave the game slowed.
        if (slowMotion||forceSlowMotion) Time.timeScale = player.manager.initialTimeScale;
        player.enableBlockColliders(false);
        if (!catchBall && centered) player.enableAreaColliders(true);
        player.AddToGround();
        if (player.Rb.useGravity) player.SetGravity(false);
    }

    void Update()
    {
        // Once debugTime reaches zero the game runs at 0.3 speed until it falls below -1.27.
        // Time.deltaTime is scaled, so that slow window lasts about 1.27 / 0.3, or 4.2 real
        // seconds.
        if (slowMotion||forceSlowMotion)
        {
            debugTime -= Time.deltaTime;

            if (debugTime <= 0)
            {
                if (debugTime < -1.27f)
                {
                    Time.timeScale = player.manager.initialTimeScale;
                }
                else
                {
                    Time.timeScale = 0.3f;
                }


            }
        }
        counterForce -= Time.deltaTime;
        // Bottom saves call AddToGround every frame so its countdown branch can time the landing;
        // other saves call it only when falling near take-off height with gravity on.
        if (GroundCondition()||bottomSave) AddToGround();
        // && binds tighter than ||, so the state ends when a save other than a low centred block
        // reaches an Idle-tagged animator state, or when a low centred block's counterForce runs
        // out.
        if (!centerDown && player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).IsTag("Idle") || (centerDown && counterForce < 0))
        {
            player.Rb.velocity = Vector3.zero;
            if (catchBall)
            {
                // A caught ball is handed over by putting it into dribbling for this player with
                // BoolData true before switching to the grabbing state.
                FSMData data1 = new FSMData(player);
                data1.BoolData = true;
                player.manager.Ball.SetState<BallState_Dribbling>(data1);
                player.SetState<GamePlayerState_GoalKeeperGrabbing>();
            }
            else
            {
                player.SetState<GamePlayerState_Auto>();
            }

        }
        else
        {
            if (!centerDown && centered)
            {
                // Centred blocks zero the velocity each frame while the animator is in a
                // SaveArrive-tagged state.
                if (player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).IsTag("SaveArrive"))
                {
                    player.Rb.velocity = Vector3.zero;
                }
            }
        }

    }
    /// <summary>
    /// True while falling with gravity on and the damage colliders are no more than 1.6 units above
    /// take-off; for a take-off at 0, a collider at 1.5 while falling counts.
    /// </summary>
    bool GroundCondition()
    {
        return (player.damageColliders.transform.position.y <= initialY + 1.6f) && player.Rb.velocity.y < 0 && player.Rb.useGravity == true;
    }

    /// <summary>
    /// Freezes the keeper and sets waitingAnimation, which stops OnPlayerTriggerEnter from treating
    /// later contacts as catches. Without forceAnimation, an animator already in an Idle-tagged
    /// state leaves the save at once; otherwise an FSMData with a follow-up callback is built.
    /// </summary>
    void WaitAnimation(bool forceAnimation = false)
    {
        waitingAnimation = true;
        player.Rb.velocity = Vector3.zero;
        player.enableAreaColliders(false);
        if (player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).IsTag("Idle") && !forceAnimation)
        {
            
            if (catchBall)
            {
                FSMData data1 = new FSMData(player);
                data1.BoolData = true;
                player.manager.Ball.SetState<BallState_Dribbling>(data1);
                player.SetState<GamePlayerState_GoalKeeperGrabbing>();

            }
            else
            {
                player.Rb.velocity = Vector3.zero;
                player.SetState<GamePlayerState_Auto>();
            }
        }
        else
        {
            FSMData data2 = new FSMData();
            data2.BoolData = true;
            // The string names the reaction: receive for centred saves, Save for dives.
            if (centered)
            {
                data2.StringData = ("receive");
            }
            else
            {
                data2.StringData = ("Save");

            }
            //if all gaoaklpers not caugh the ball, just go back to idle state
            if (catchBall || player.manager.Ball.Dribbler == player)
            {
                FSMData data1 = new FSMData(player);
                data1.BoolData = true;
                player.manager.Ball.SetState<BallState_Dribbling>(data1);
                data2.ActionData = () => player.SetState<GamePlayerState_GoalKeeperGrabbing>();
            }
            else
            {
                data2.ActionData =
                    () =>
                    {
                        if (player.manager.Ball.Dribbler == player)
                        {
                            FSMData data1 = new FSMData(player);
                            data1.BoolData = true;
                            player.manager.Ball.SetState<BallState_Dribbling>(data1);
                            player.SetState<GamePlayerState_GoalKeeperGrabbing>();
                        }
                        else
                        {
                            player.SetState<GamePlayerState_Auto>();
                        }

                    };
            }
        }
    }

    void FixedUpdate()
    {
        // makes sure keeper stop his moves before arriving wanted spot
        timerToEngageBall -= Time.fixedDeltaTime;
        if (timerToEngageBall < 0)
        {
            // Only vertical velocity is kept, so a jump or fall continues while the sideways drift
            // stops.
            player.Rb.velocity = Vector3.up * player.Rb.velocity.y;

        }
        else
        {
            // Horizontal velocity is reset to throwVector every physics step, overriding any other
            // horizontal push.
            player.Rb.velocity = throwVector + Vector3.up * player.Rb.velocity.y;
        }
    }
    /// <summary>
    /// Example: facing (0,0,1) has its right at (1,0,0); a throw direction of (0.6,0,0.8) gives a
    /// dot of 0.6, so the result is true.
    /// </summary>
    bool CalculateSaveDir(Vector3 lookAtDir, Vector3 throwDir)
    {
        float dot = Vector3.Dot(ToRight(lookAtDir).normalized, throwDir);
        if (dot > 0) return true;

        return false;
    }

    /// <summary>
    /// Rotating 90 degrees about the up axis turns (0,0,1) into (1,0,0) in Unity's left-handed
    /// frame and leaves y unchanged.
    /// </summary>
    Vector3 ToRight(Vector3 v3)
    {
        return Quaternion.AngleAxis(90f, Vector3.up) * v3;
    }

    public override void OnPlayerTriggerEnter(Collider other)
    {
        // see if we touched the ball. Only one GamePlayer is in saving state,
        //    therefore there will not be two overlapping sphere
        if (other.gameObject.tag == "Ball" && alreadyHit == false)
        {
            // ballSpeed is the squared speed, and both the event payload and the catch test use it
            // as such.
            float ballSpeed = player.manager.Ball.Rb.velocity.sqrMagnitude;
            // The save event fires only on the player's first touch, which BallTouched records.
            if (player.BallTouched == false)
            {
                /* trigger event for a goalkeeper save particle */
                EventManager.TriggerEvent(

                            /* Type of event*/

                            "goalkeeperclear",


                            /* Optional information into a format
                             * use EventManager.Instance.EventData
                             * */

                            EventManager.Instance.GetEventData(player, 0, Vector3.zero, null, string.Empty, ballSpeed)
                            );
                player.BallTouched = true;

            }
            // A touch is handled once: alreadyHit blocks later contacts, and catching, forced
            // bounces and waiting animations skip this branch.
            if (catchBall == false && forcedBounce == false && !waitingAnimation)
            {

                alreadyHit = true;
                downThrowCounter = 0;
                Debug.Log("lastPlayerTouched " + player.manager.Ball.LastPlayerTouched.GetTeam() +
                    " " + player.manager.Ball.LastPlayerTouched.Iidd
                    );


                float shootSqrDistance = (player.manager.Ball.LastPlayerTouched.transform.position - player.manager.Ball.transform.position).sqrMagnitude;
                // The keeper becomes the last toucher and the last shot speed is cleared before
                // choosing between catch and deflection.
                player.manager.Ball.LastPlayerTouched = player;
                player.manager.Ball.lastShootSpeed = 0;
                Debug.Log("BALL SPEED " + ballSpeed + " CATCH " + catchSpeed + " shootDIstance " + shootSqrDistance);
                // A catch needs the keeper's velocity along CourtSide above -1, a squared ball
                // speed below catchSpeed, and the ball inside the area the manager tests for this
                // side.
                if ((player.Rb.velocity.x * player.CourtSide) > -1f && ballSpeed < catchSpeed && player.manager.IsOnArea(player.manager.Ball.transform.position, player.CourtSide == -1))

                {
                    Debug.Log("catch true ");
                    if (centered && centerDown)

                    {
                        // Grab height: below 0.2 of playerHeight grabs low, below 0.9 grabs
                        // middle, otherwise high; with a height of 1.8, a ball at 1.0 grabs
                        // middle.
                        if (player.manager.Ball.transform.position.y < player.playerHeight * 0.9f)
                        {
                            if (player.manager.Ball.transform.position.y < player.playerHeight * 0.2f)
                            {
                                player.AnimationDemo.ForceAnimation("HandGrabDown");
                            }
                            else
                            {
                                player.AnimationDemo.ForceAnimation("HandGrabMiddle");
                            }
                        }
                        else
                        {
                            player.AnimationDemo.ForceAnimation("HandGrabTop");
                        }
                        catchBall = true;
                        FSMData data1 = new FSMData(player);
                        data1.BoolData = true;
                        player.manager.Ball.SetState<BallState_Dribbling>(data1);
                        player.manager.Ball.ballPlayerFollow.NullUpdate();
                        WaitAnimation(true);

                    }
                    else
                    {
                        grabString = " grab";
                        Debug.Log("GOALKEEPER ANIMATION " + currentAnimationName+grabString);
                        // Switches to the grab version of the current dive at the same normalised
                        // time so the pose does not jump; bottom saves keep their animation.
                        if(!bottomSave)player.AnimationDemo.Animator.CrossFade(currentAnimationName + grabString, 0f, 0, player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime);


                        catchBall = true;
                        downThrowCounter = 0;
                        FSMData data1 = new FSMData(player);
                        data1.BoolData = true;
                        player.manager.Ball.SetState<BallState_Dribbling>(data1);
                        player.manager.Ball.ballPlayerFollow.SetGrabbingByHand();
                        if (centered) player.Rb.velocity = player.Rb.velocity.y * Vector3.up;
                    }
                }
                else
                {
                    // A ball that is too fast or outside the area is deflected; a low centred
                    // block also clears it off the chest, but only if the animator is idle.
                    if (centered && centerDown)
                    {
                        Debug.Log("CLEAR CHEST BALL");
                        if (player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).IsTag("Idle"))
                        {
                            player.AnimationDemo.ForceAnimation("clear chest ball");
                            WaitAnimation(true);

                        }
                    }



                    // ballSpeed is a squared speed; when it exceeds catchSpeed the ball gets an
                    // upward push, otherwise none. For example, a squared speed of 80 with
                    // catchSpeed 50 adds 9 units per second upward.
                    float velDif = Mathf.Max(ballSpeed - catchSpeed, 0f);
                    player.manager.Ball.Rb.velocity += velDif * Vector3.up * 0.3f;


                }

            }
            else if (pushUp)
            {
                pushUp = false;
                player.manager.Ball.Rb.velocity += Vector3.up * 7f;
            }
        }
        else if (other.gameObject.tag == "Ground")
        {
            // Ground contact lands the keeper only while falling with gravity on.
            if (player.Rb.useGravity)
            {
                if (player.Rb.velocity.y < 0)
                {
                    AddToGround();
                }
            }
        }
    }

    /// <summary>
    /// Has two paths. A keeper with gravity on and vertical speed below gamePlayerY is set at
    /// gamePlayerY height with gravity off and no vertical speed. Otherwise non-centred saves count
    /// downThrowCounter down and land when it goes negative, and centred saves go straight to
    /// WaitAnimation.
    /// </summary>
    void AddToGround()
    {
        if (player.Rb.useGravity && player.Rb.velocity.y < player.manager.gamePlayerY)
        {
            player.SetGravity(false);
            player.transform.position = player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward + Vector3.up * player.manager.gamePlayerY;
            player.Rb.velocity = player.Rb.velocity.x * Vector3.right + player.Rb.velocity.z * Vector3.forward;
            if (!centerDown)
            {
                // trigger event for a goalkeeper save particle
                EventManager.TriggerEvent(

                    // Type of event
                    "land",

                    // Optional information into a format
                    // use EventManager.Instance.EventData
                    EventManager.Instance.GetEventData(player, 0)
                    );

                // The cross-fade target is the dive name followed by " 0" and then grabString, so
                // a dive N after a catch becomes "N 0 grab".
                currentAnimationName += " 0";
                Debug.Log("GOALKEEPER ANIMATION " + currentAnimationName + grabString);

                if (!bottomSave) player.AnimationDemo.Animator.CrossFade(currentAnimationName + grabString, 0f);



                WaitAnimation(false);

            }
            // Zeroing timerToEngageBall ends the sideways window, so FixedUpdate keeps only
            // vertical speed from here.
            player.Rb.velocity = Vector3.zero;
            timerToEngageBall = 0;
        }

        else
        {
            if (!centered)
            {
                // With downThrowTime 0.7, Update calls this each frame of a bottom save, so the
                // landing is queued about 0.7 seconds after entry and 999 stops it from repeating.
                // A touch sets the counter to 0, which lands on the second call after it.
                if (downThrowCounter < 0)
                {
                    EventManager.TriggerEvent(

                        // Type of event
                        "land",

                        // Optional information into a format
                        // use EventManager.Instance.EventData
                        EventManager.Instance.GetEventData(player, 0)
                        );
                    player.SetGravity(false);
                    player.Rb.velocity = Vector3.zero;



                    currentAnimationName += " 0";
                    Debug.Log("GOALKEEPER ANIMATION " + currentAnimationName + grabString);

                    if (!bottomSave) player.AnimationDemo.Animator.CrossFade(currentAnimationName + grabString, 0f);


                    WaitAnimation(false);
                    downThrowCounter = 999;
                    timerToEngageBall = 0;
                }
                else
                {
                    downThrowCounter -= Time.deltaTime;
                }
            }
            else
            {
                WaitAnimation(false);
            }
        }

    }
    #endregion
}
