/*
 * Keeps the ball attached to a dribbling GamePlayer. Awake prepares the shared ballPlayerFollow
 * helper. Enter takes the player from the FSM data, turns off gravity and the player's area
 * colliders, and tells the AI manager and, in multiplayer, the remote clients. FixedUpdate lets
 * the helper move the ball, and Update falls back to BallState_Loose once no dribbler remains.
 * Leave hands the ball back to physics and returns the player to automatic or human control.
 */
using UnityEngine;

public class BallState_Dribbling : BallState
{
    private BallEffects ballEffects;

    [SerializeField]
    private float maxSpeed = 14.0f;
    [SerializeField]
    private float minSpeed = 4.0f;
    [SerializeField]
    private float initialAngle = 45.0f;

    public override void Awake()
    {
        base.Awake();

        // The helper is created once and reused, so later Awake calls only re-initialise it with
        // this state's speed limits and angle.
        if (ball.ballPlayerFollow == null)
        {
            ball.ballPlayerFollow = new BallPlayerFollow(ball);
        }
        ball.ballPlayerFollow.Init(ball.GetComponent<Rigidbody>(), ball.transform, ball.model.transform, maxSpeed, minSpeed, initialAngle, ball.menuBall);

        ballEffects = GameObject.FindObjectOfType<BallEffects>();
        ball.superShootTrail.Clear();
    }

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);

        Debug.Log("Enter In DRIBBLING");

        // Enter needs data whose MonoData holds a GamePlayer; its BoolData is passed on to the
        // follow helper.
        ball.Dribbler = (GamePlayer)data.MonoData;
        ball.LastPlayerTouched = ball.Dribbler;

        ball.ballPlayerFollow.SetNewPlayer(ball.Dribbler.modelTransform.transform, data.BoolData);
        ball.ballPlayerFollow.InitiateBallFollow();

        ball.Dribbler.enableAreaColliders(false);

        ball.NetOut();
        ball.SetGravity(false);

        IAManager.Instance.GoDribbling(ball.Dribbler.GetTeam());

        ball.StopTrail();

        ball.SetOnGround();

        // The message is sent only in multiplayer, only by the peer with authority over the ball,
        // and only for a non-dummy dribbler; it carries code 400 and the dribbler's cube id.
        if (SimpleGameManager.Instance.isMultiplayer && (SimpleGameManager.Instance.Ball.HasAuthorityOverBall() && !ball.Dribbler.IsDummy))
        {
            print("set BallState_Dribbling_REMOTE! from team: " + ball.Dribbler.GetTeam());
            SimpleGameManager.Instance.multiplayerApp.BroadCastMessageToConnectedClients(400, NetworkGameFSM.BALL_DRIBBLING + "_" + ball.Dribbler.networkInfo.GetCubeId());
        }
    }

    public override void Update()
    {
        if (ball.Dribbler == null)
        {
            ball.SetState<BallState_Loose>();
        }

    }

    public override void Leave()
    {
        base.Leave();

        ball.NetOut();

        if (ball.Dribbler != null)
        {
            ball.Dribbler.LooseBall();
            ball.Dribbler.AnimationDemo.SetBallPosession(false);
        }

        // After a shot or a centre, gravity stays off, because BallState_Loose then applies its
        // own vertical force.
        if (!ball.WasShoot && !ball.WasCenter)
        {
            ball.SetGravity(true);
        }

        if (ball.Dribbler != null && ball.Dribbler.CurrentState is GamePlayerState_Dribbling)
        {
            GamePlayer dribbler = ball.Dribbler;

            // Dribbler is cleared before the player changes state, so the ball no longer names
            // that player while the player leaves its dribbling state.
            ball.Dribbler = null;

            if (dribbler.PlayerInput is Input_AI)
            {
                dribbler.SetState<GamePlayerState_Auto>();
            }
            else
            {
                dribbler.SetState<GamePlayerState_PlayerControlled>();
            }
        }

        ball.ballPlayerFollow.NullUpdate();

        ball.Dribbler = null;

        ball.ownCollider.isTrigger = false;

        Debug.Log("ball dribbling leave");
    }

    public override void FixedUpdate()
    {
        ball.ballPlayerFollow.FixedUpdate();
    }

    public void NullBallFollow()
    {
        ball.ballPlayerFollow.NullUpdate();
    }
}
