/*
 * Holds the ball in the thrower's right hand with ball physics and gravity off, picks the nearest
 * teammate as receiver, then throws to them and hands control over. Enter sets everything up and
 * chooses the per-frame routine. Human teams get HumanUpdate. AI teams get a timed wait that
 * replaces itself with IAUpdate. Both routines launch the ball on the first frame the animator
 * reports a state tagged "kick". On the next frame they move the thrower to AfterShot, pass
 * control to the receiver and free the ball as loose. Leave returns the manager to play-on and
 * restores the camera and the bar.
 */
using DG.Tweening;
using Rewired;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GamePlayerState_Lateral : GamePlayerState
{
    /// <summary>
    /// Counts down after the ball is launched; it starts at zero, so the hand-off happens on the
    /// first frame after the kick.
    /// </summary>
    private float exitTimeCounter;
    private const float EXIT_TIME = 0f;
    private bool exit;
    private bool release;
    /// <summary>
    /// Seconds of charge left: it runs from chargeTime down to zero while pass is held, and the
    /// used share sets the throw speed.
    /// </summary>
    private float chargeTimeLeft;
    /// <summary>
    /// Per-frame routine chosen in Enter and run by Update; on the AI path it is swapped for
    /// IAUpdate once the wait ends.
    /// </summary>
    private Action OnUpdate;
    /// <summary>
    /// Seconds before a human throw starts on its own; loaded from the manager's
    /// autoReleaseLongTime and raised to 99 once the throw begins.
    /// </summary>
    private float timeCounter;
    /// <summary>
    /// While true the ball is pinned to the thrower's hand each frame.
    /// </summary>
    private bool idle;
    private Vector3 facingDirection;
    private Vector3 ballDirection;
    private float lastX;
    /// <summary>
    /// Teammate the throw goes to; Enter picks the nearest one and the change button can replace
    /// it.
    /// </summary>
    private GamePlayer playerPass;
    /// <summary>
    /// Cooldown for the change button; it drops by frame time every frame, so holding the button
    /// switches receivers at most once a second.
    /// </summary>
    private float buttonDelay;
    private float iaCounter;
    /// <summary>
    /// True when the team has no second human input, so thrower and receiver share one input.
    /// </summary>
    private bool onePlayerTeam;
    /// <summary>
    /// Receiver before the latest switch, handed to the manager's search on the next switch.
    /// </summary>
    private GamePlayer playerSelected;
    /// <summary>
    /// Scales how fast holding pass drains chargeTimeLeft.
    /// </summary>
    public float chargeMultiplier = 1f;
    public float yStrength = 5f;
    public float minStrength = 8f;
    /// <summary>
    /// Human throw speed runs from minStrength at no charge to maxStrength at full charge; the AI
    /// picks within the same range by distance.
    /// </summary>
    public float maxStrength = 18f;
    public float chargeTime = 2f;
    /// <summary>
    /// Seconds an AI thrower waits before starting the throw.
    /// </summary>
    public float iaTimeToRelease = 2f;

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        if (player == null)
        {
            player = GetComponentInParent<GamePlayer>();
        }
        // A kinematic ball ignores physics, so it can be pinned to the hand by position every
        // frame.
        player.manager.Ball.Rb.isKinematic = true;
        player.AddToGround();
        lastX = 0f;
        idle = true;
        player.enableAreaColliders(false);
        player.AnimationDemo.ForceAnimation("throwIn Idle");
        player.Rb.velocity = Vector3.zero;
        player.SetCannontTouchBall();
        exitTimeCounter = 0f;
        exit = false;
        release = false;
        player.manager.GameCamera.SetNullZoomUpdate();
        chargeTimeLeft = chargeTime;
        timeCounter = player.manager.autoReleaseLongTime;
        player.manager.Ball.StopBall();
        // Facing depends on which side of the ball's starting point the thrower stands along z.
        if (player.transform.position.z > player.manager.Ball.InitialPosition.z)
        {
            facingDirection = Vector3.up * 180f;
        }
        else
        {
            facingDirection = Vector3.up * -180f;
        }
        player.manager.Ball.SetGravity(false);
        player.Mover.SetRunning(false);
        // (team + 1) % 2 is the other team: team 0 gives 1 and team 1 gives 0.
        player.manager.SendTeamToDefWaypoints((player.GetTeam() + 1) % 2);
        player.manager.Ball.SetPosition(player.rightHand.transform.position);
        // Receiver and last selection both start as the teammate the manager finds nearest the
        // thrower.
        playerSelected = (playerPass = player.manager.GetClosetPlayerToPoint(player.GetTeam(), player.transform.position, player, player.manager.players[player.GetTeam()][0], false, null));
        if (!player.manager.IsTeamIA(player.GetTeam()))
        {
            OnUpdate = new Action(HumanUpdate);
            // A human team's thrower still on AI input is first given a human input from the
            // manager.
            if (player.PlayerInput is Input_AI)
            {
                player.PlayerInput = player.manager.GetHumanInput(player.GetTeam(), null);
                player.UpdateControllerIndicator();
            }
            // Asks for the team's other human input, passing the thrower's own; null means only
            // one human plays this team.
            GameInput humanInput = player.manager.GetHumanInput(player.GetTeam(), player.PlayerInput);
            onePlayerTeam = (humanInput == null);
            // With one human the receiver shares the thrower's input; with two, the second human
            // steers the receiver.
            if (onePlayerTeam)
            {
                playerPass.SetPlayerInput(player.PlayerInput);
            }
            else
            {
                playerPass.SetPlayerInput(humanInput);
            }
            // The receiver goes into the human-controlled lateral state with BoolData false while
            // the throw is prepared.
            FSMData fSMData = new FSMData();
            fSMData.BoolData = false;
            playerPass.SetState<GamePlayerState_PlayerControlled_Lateral>(fSMData);
            // After 1.5 s the camera follows the debug shooting object, which HumanUpdate keeps
            // between thrower and receiver.
            base.Invoke("LateCameraPass", 1.5f);
        }
        else
        {
            player.LookAtPoint(playerPass.transform.position);
            iaCounter = iaTimeToRelease;
            // AI wait: the ball stays at the hand for iaTimeToRelease seconds, then gravity turns
            // on, the throw animation starts and IAUpdate takes over.
            OnUpdate = delegate
            {
                iaCounter -= Time.deltaTime;
                player.manager.Ball.SetPosition(player.rightHand.transform.position);
                if (iaCounter < 0f)
                {
                    player.manager.Ball.SetGravity(true);
                    player.AnimationDemo.ForceAnimation("Throw In");
                    idle = false;
                    OnUpdate = new Action(IAUpdate);
                    player.LookAtPoint(playerPass.transform.position);
                }
            };
        }
    }

    /// <summary>
    /// Runs by Invoke from Enter; Leave and a receiver switch cancel it.
    /// </summary>
    private void LateCameraPass()
    {
        player.manager.GameCamera.SetTargetGameObject(player.GetDebugShooting().transform);
    }

    public override void Leave()
    {
        // Returns the match to play-on, drops any pending camera switch, hides the charge bar and
        // points the camera back at the ball with normal zoom.
        base.Leave();
        player.manager.SetState<GameManagerState_PlayOn>(null);
        base.CancelInvoke();
        player.shootingBarBackground.SetActive(false);
        player.manager.GameCamera.SetTargetGameObject(player.manager.Ball.transform);
        player.manager.GameCamera.SetNormalZoomUpdate();
    }

    /// <summary>
    /// Runs whichever routine Enter installed, so Enter must run before the first frame.
    /// </summary>
    private void Update()
    {
        OnUpdate();
    }

    private void FixedUpdate()
    {
        // Clearing velocity every physics step keeps the thrower standing still for the whole
        // throw.
        player.Rb.velocity = Vector3.zero;
    }

    /// <summary>
    /// Lets the ball fall again and marks it loose.
    /// </summary>
    private void NextBallState()
    {
        player.manager.Ball.SetGravity(true);
        player.manager.Ball.SetState<BallState_Loose>(null);
    }

    /// <summary>
    /// AI throw: follows the hand until the kick-tagged animation state, then launches and hands
    /// over on the next frame.
    /// </summary>
    private void IAUpdate()
    {
        if (idle)
        {
            player.manager.Ball.SetPosition(player.rightHand.transform.position);
        }
        else
        {
            if (exit)
            {
                exitTimeCounter -= Time.deltaTime;
                if (exitTimeCounter < 0f)
                {
                    player.SetState<GamePlayerState_AfterShot>(null);
                    player.manager.Ball.SetState<BallState_Loose>(null);
                }
            }
            else
            {
                player.manager.Ball.SetPosition(player.rightHand.transform.position);
                // The launch waits for the animator to reach a state tagged kick, so the ball
                // leaves the hand in time with the animation.
                if (player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).IsTag("kick"))
                {
                    exit = true;
                    player.manager.Ball.SetGravity(true);
                    player.manager.Ball.Rb.isKinematic = false;
                    ballDirection = (playerPass.transform.position - player.transform.position).normalized;
                    // Strength grows with squared distance up to 600: at 20 units apart the ratio
                    // is 400 / 600 ≈ 0.67, giving 8 + 0.67 × 10 ≈ 14.7 with the default range,
                    // plus yStrength upward.
                    player.manager.Ball.SetVelocity(ballDirection.normalized * Mathf.Lerp(minStrength, maxStrength, Mathf.Clamp01((player.transform.position - playerPass.transform.position).sqrMagnitude / 600f)) + Vector3.up * yStrength);
                    playerPass.SetAIInput();
                    // Control moves to the receiver only if its current state allows switching.
                    if (playerPass.CurrentState.CanBeSwitchTo())
                    {
                        player.manager.SwitchPlayerTo(playerPass, player.manager.GetPlayerIDToPass(player.PlayerInput.GetId()), false, true);
                        playerPass.SetState<GamePlayerState_RecivePass>(null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// While L1 is held and the cooldown has run out, swaps the receiver. The new one takes the old
    /// receiver's input and the lateral state. The old one goes to AI input and Auto, and the
    /// pending camera switch is cancelled.
    /// </summary>
    private void OnChangeButton()
    {
        if (buttonDelay < 0f && player.manager.GameInput[player.PlayerInput.GetId()].GetButton("L1"))
        {
            buttonDelay = 1f;
            GamePlayer closetPlayerToPoint = player.manager.GetClosetPlayerToPoint(player.GetTeam(), player.transform.position, player, playerPass, false, playerSelected);
            if (closetPlayerToPoint != null)
            {
                // The replaced receiver becomes playerSelected, which the next search gets as an
                // argument.
                playerSelected = playerPass;
                closetPlayerToPoint.SetPlayerInput(playerPass.PlayerInput);
                playerPass.SetAIInput();
                playerPass.SetState<GamePlayerState_Auto>(null);
                playerPass = closetPlayerToPoint;
                base.CancelInvoke();
                closetPlayerToPoint.SetState<GamePlayerState_PlayerControlled_Lateral>(null);
            }
        }
        buttonDelay -= Time.deltaTime;
    }

    private void HumanUpdate()
    {
        // Keeps the camera target at a point between thrower and receiver set by middlePointZoom,
        // and fits the zoom to their x and z gaps.
        player.GetDebugShooting().transform.position = Vector3.Lerp(player.transform.position, playerPass.transform.position, player.manager.GameCamera.middlePointZoom);
        player.manager.GameCamera.UpdateZoomOnOutOfCamera(Mathf.Abs(player.transform.position.x - playerPass.transform.position.x), Mathf.Abs(player.transform.position.z - playerPass.transform.position.z));
        timeCounter -= Time.deltaTime;
            Input_Human input_Human = player.manager.GameInput[player.PlayerInput.GetId()];
        OnChangeButton();
        player.LookAtPoint(playerPass.transform.position);
        if (idle)
        {
            player.manager.Ball.SetPosition(player.rightHand.transform.position);
        }
        // release turns on once the throw starts; until then a pass press or the timeout starts
        // it.
        if (release)
        {
            if (exit)
            {
                exitTimeCounter -= Time.deltaTime;
                if (exitTimeCounter < 0f)
                {
                    // With one human, the thrower hands its input to the receiver. With two, the
                    // receiver already has the second input and only needs RecivePass.
                    if (onePlayerTeam)
                    {
                        player.SetAIInput();
                        if (playerPass.CurrentState.CanBeSwitchTo())
                        {
                            player.manager.SwitchPlayerTo(playerPass, player.manager.GetPlayerIDToPass(player.PlayerInput.GetId()), false, true);
                            playerPass.SetState<GamePlayerState_RecivePass>(null);
                        }
                    }
                    else
                    {
                        playerPass.SetState<GamePlayerState_RecivePass>(null);
                    }
                    player.SetState<GamePlayerState_AfterShot>(null);
                    player.manager.Ball.Rb.isKinematic = false;
                    player.manager.Ball.SetGravity(true);
                    player.manager.Ball.SetState<BallState_Loose>(null);

                    // In multiplayer, only the client whose index plus one equals the ball's
                    // authority index broadcasts the return to play-on.
                    if (SimpleGameManager.Instance.isMultiplayer)
                    {
                        print("player.manager.Ball.networkInfo: " + player.manager.Ball.networkInfo);
                        print("player.manager.Ball.networkInfo.GetAuthorityIndex(): " + player.manager.Ball.networkInfo.GetAuthorityIndex());
                        print("SimpleGameManager.Instance.multiplayerApp.GetClientIndex()+1:  " + (SimpleGameManager.Instance.multiplayerApp.GetClientIndex() + 1).ToString());

                        if (player.manager.Ball.networkInfo && player.manager.Ball.networkInfo.GetAuthorityIndex() == (SimpleGameManager.Instance.multiplayerApp.GetClientIndex() + 1))
                        {
                            SimpleGameManager.Instance.multiplayerApp.BroadCastMessageToConnectedClients(400, NetworkGameFSM.TO_PLAY_ON);
                        }
                    }
                }
            }
            else
            {
                // Launch frame: the charge held so far sets the speed. With defaults and 1 s held
                // at multiplier 1, chargeTimeLeft is 1 and the share is 0.5. That gives 8 + 0.5 ×
                // 10 = 13 toward the receiver, plus 5 upward.
                if (player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).IsTag("kick"))
                {
                    idle = false;
                    exit = true;
                    player.manager.Ball.SetGravity(true);
                    player.manager.Ball.Rb.isKinematic = false;
                    player.manager.Ball.SetVelocity((playerPass.transform.position - player.transform.position).normalized * (minStrength + (1f - chargeTimeLeft / chargeTime) * (maxStrength - minStrength)) + Vector3.up * yStrength);
                }
                // Holding pass drains the charge, clamped at zero, and the bar shows the used
                // share.
                if (player.manager.GameInput[player.PlayerInput.GetId()].GetButton("pass"))
                {
                    chargeTimeLeft -= Time.deltaTime * chargeMultiplier;
                    if (chargeTimeLeft < 0f)
                    {
                        chargeTimeLeft = 0f;
                    }
                    float num = 1f - chargeTimeLeft / chargeTime;
                    Debug.Log("barPercent " + num);
                    player.UpdateBar(num);
                }
            }
        }
        else if (player.manager.GameInput[player.PlayerInput.GetId()].GetButtonDown("pass") || timeCounter < 0f)
        {
            // Pressing pass or letting the auto-release timer run out starts the throw animation
            // and shows a full bar; 99 keeps the timer from firing again.
            timeCounter = 99f;
            player.AnimationDemo.ForceAnimation("Throw In");
            player.UpdateBar(1f);
            player.shootingBarBackground.SetActive(true);
            release = true;
        }
    }
}
