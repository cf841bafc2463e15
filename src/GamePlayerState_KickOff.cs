/*
 * Runs the kick-off for one player. Enter freezes the player, clears the ball's dribbler and picks
 * a human or AI routine. Once availableTime has passed, Update calls that routine every frame. The
 * human routine waits for the pass button or the auto-release timer, and the AI routine passes
 * right away. In multiplayer, whichever side starts takes authority over the ball and broadcasts
 * the kick-off first. Leave frees the ball, credits the other team's first player as the last
 * toucher, and puts a teammate into the receive-pass state.
 */
using UnityEngine;

public class GamePlayerState_KickOff : GamePlayerState
{
    private System.Action OnUpdate;
    private float counter;
    public float availableTime = 2;
    protected float timeCounter;

    public override void Enter(FSMData data = null)
    {
		base.Enter(data);

        if (player == null)
        {
            player = GetComponentInParent<GamePlayer>();
        }

        // This copy of the manager's auto-release time only starts counting down once counter has
        // run out, so a human waits availableTime plus autoReleaseTime before the kick-off starts
        // on its own.
        timeCounter = player.manager.autoReleaseTime;

        player.AnimationDemo.ModoAtk(true);

        if (!player.manager.IsTeamIA(player.GetTeam()))
        {
            OnUpdate = HumanUpdate;
            player.manager.SwitchPlayerTo(player, player.manager.GetTeamInputID(player.GetTeam(), 0),true, true);
        }
        else
        {
            OnUpdate = IAUpdate;
        }

        player.enableAreaColliders(false);
        // A move function that always returns zero keeps the mover from walking the player while
        // it waits.
        player.Mover.MoveFunction = delegate
        {
            return Vector3.zero;
        };
        player.Mover.StopMovement();
        player.AnimationDemo.GoIdle();

        counter = availableTime;

        player.manager.Ball.Dribbler = null;
    }

    public override void Leave()
    {
		base.Leave();
        // (team + 1) % 2 gives the other team's index: 0 becomes 1 and 1 becomes 0.
        player.manager.Ball.SetLastPlayerTouchOnly(player.manager.players[(player.GetTeam() + 1) % 2][0]);
        player.manager.Ball.SetState<BallState_Loose>();
        player.manager.players[player.GetTeam()][player.manager.maxPlayer-2].SetState<GamePlayerState_RecivePass>();
    }

    void Update()
    {
        counter -= Time.deltaTime;
        // OnUpdate is set only in Enter, so Enter must run before the first Update.
        if(counter < 0)
        {
            OnUpdate();
        }
        player.LookAtBall();
    }
    void FixedUpdate()
    {

    }

    void HumanUpdate()
    {
        timeCounter -= Time.deltaTime ;

        // Holding pass, or letting the auto-release timer run out, starts the kick-off. In
        // multiplayer this side takes the ball's authority and tells the clients first.
        if (player.PlayerInput.GetButton("pass") || timeCounter<0)
        {
            if (SimpleGameManager.Instance.isMultiplayer)
            {

                // This is looked up on every release; if no MultiplayerApplication is found, the
                // broadcast is skipped and the pass still happens.
                MultiplayerApplication applicationReference = SimpleGameManager.Instance.gameObject.GetComponentInParent<MultiplayerApplication>();

                if (applicationReference)
                {
                    applicationReference.context.TakeAuthorityOverObject(player.manager.Ball.networkInfo);
                    applicationReference.BroadCastMessageToConnectedClients(400, NetworkGameFSM.KICK_OFF);

                }

            }

            player.SetState<GamePlayerState_Passing_KickOff>(new FSMData("pass"));
        }
    }

    void IAUpdate()
    {
        FSMData fsmData =  new FSMData("pass");
        // The AI passes to this fixed teammate slot and moves the manager to PlayOn in the same
        // frame.
        fsmData.GamePlayerData = player.manager.players[player.GetTeam()][5];
        if (SimpleGameManager.Instance.isMultiplayer)
        {
            SimpleGameManager.Instance.multiplayerApp.context.TakeAuthorityOverObject(player.manager.Ball.networkInfo);
            SimpleGameManager.Instance.multiplayerApp.BroadCastMessageToConnectedClients(400, NetworkGameFSM.KICK_OFF);
        }
        player.SetState<GamePlayerState_LoosePassing>(fsmData);
        player.manager.SetState<GameManagerState_PlayOn>();
    }


}
