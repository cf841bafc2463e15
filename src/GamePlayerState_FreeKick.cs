/*
 * Holds the taker still at a free kick until they strike or lob the ball. Each frame Update pins
 * the player and the ball; once delay has passed it calls the human or computer handler chosen on
 * entry, and either handler can move to a strike or lob state. Leave frees the ball and resumes
 * the match: the penalty states follow up in their own way, and everything else goes back to open
 * play a second later.
 */
using UnityEngine;
using System;

public class GamePlayerState_FreeKick : GamePlayerState
{
    System.Action OnUpdate;
    protected float delayCounter;
    protected float timeCounter;
    public float delay = 1f;
    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        if (player == null)
        {
            player = GetComponentInParent<GamePlayer>();
        }
        // Clears trails across the whole scene so old ball paths do not stay visible at the
        // restart.
        TrailRenderer[] parts = GameObject.FindObjectsOfType<TrailRenderer>();
        foreach (TrailRenderer r in parts)
        {
            r.Clear();
        }
        // timeCounter limits how long a human may wait; delayCounter blocks any input for the
        // first delay seconds.
        timeCounter = player.manager.autoReleaseTime;
        timeCounter = player.manager.autoReleaseTime;
        player.AnimationDemo.ModoAtk(true);
        if (!player.manager.IsTeamIA(player.GetTeam()))
        {
            OnUpdate = HumanUpdate;
        }
        else {
            OnUpdate = IAUpdate;
        }

        delayCounter = delay;
        player.LookAtBall();
        player.Rb.velocity = Vector3.zero;
        player.Mover.SetFacingBall();
        player.Mover.SetMovementMethod(-1);
        player.Mover.SetAnimationMethod(0);

        player.AnimationDemo.GoIdle();
        player.LookAtBall();
    }

    public override void Leave()
    {
        base.Leave();

        player.manager.Ball.SetState<BallState_Loose>(null);

        if (!player.manager.tutorial)
        {
            if (player.manager.CurrentState is GameManagerState_PenalTopDown)
            {
                FSMData data = new FSMData();
                data.IntData = player.GetTeam();
                data.GamePlayerData = player;
                player.manager.SetState<GameManagerState_PenaltiesOn>(data);
            }
            else if (!(player.manager.CurrentState is GameManagerState_PenaltiesOn))
            {
                // Invoke finds CallPlayOn by its name, so renaming that method stops play from
                // resuming.
                Invoke("CallPlayOn", 1);
            }
            else
            {
                (player.manager.CurrentState as GameManagerState_PenaltiesOn).SetTimer(5f);
            }
        }
    }

    void CallPlayOn()
    {
        player.AnimationDemo.GoIdle();
        PlayOn(player.manager);
    }

    /// <summary>
    /// Play resumes on this side; in multiplayer the side with authority over the ball tells the
    /// others (the corner kick states leave the same way).
    /// </summary>
    public static void PlayOn(SimpleGameManager manager)
    {
        manager.SetState<GameManagerState_PlayOn>(null);
        if (SimpleGameManager.Instance.isMultiplayer)
        {
            if (SimpleGameManager.Instance.Ball.HasAuthorityOverBall())
            {
                SimpleGameManager.Instance.multiplayerApp.BroadCastMessageToConnectedClients(SystemEventCodes.IN_GAME_EVENT, NetworkGameFSM.TO_PLAY_ON);
            }
        }
    }

    protected virtual void Update()
    {
        delayCounter -= Time.deltaTime;
        timeCounter -= Time.deltaTime;

        player.Rb.velocity = Vector3.zero;
        player.manager.Ball.StopBall();
        player.LookAtBall();
        player.AnimationDemo.GoIdle();
        if (delayCounter < 0)
        {
            OnUpdate.Invoke();
        }
    }

    void FixedUpdate() {
    }


    protected virtual void HumanUpdate() {
        // When the manager's auto-release time runs out, the shot is taken for the player.
        if (timeCounter < 0) {
            FSMData data = new FSMData("shot");
            data.BoolData = true;
            data.BoolData2 = true;
            player.SetState<GamePlayerState_LooseBallStrike>(data);
        }
        else
        {
            player.OnLooseInput(true,false,true);
        }
    }

    protected virtual void IAUpdate()
    {
        // Both branches leave this state, so the computer decides once: about a 5% chance to
        // shoot, otherwise a lob.
        if(UnityEngine.Random.Range(0f,1.00001f)<0.05f){
            FSMData data = new FSMData("shot");
            data.BoolData = true;
            player.SetState<GamePlayerState_LooseBallStrike>(data);
        }
        else{
            FSMData data = new FSMData("lob");
         // The target is the teammate nearest a random point with x = -CourtSide·(15..30) and z in
         // -35..35; e.g. CourtSide 1 and a roll of 5 give x = -20.
         data.GamePlayerData = player.manager.GetClosetPlayerToPoint(player.GetTeam(), (Vector3.left * player.CourtSide * (15 + UnityEngine.Random.Range(0f, 15f)) + Vector3.forward * UnityEngine.Random.Range(-35f, 35f)), player, null, true);
            player.SetState<GamePlayerState_LooseLobbing>(data);
        }
    }

    public override bool CanBeSwitchTo() {
        return false;
    }

}
