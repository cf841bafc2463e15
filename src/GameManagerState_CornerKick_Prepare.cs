/*
 * Specialises free-kick preparation for corners. Enter keeps the kicker from data, so data must
 * not be null. OnReady places both teams for the attacking side's corner. The two hooks hand the
 * kicker to GamePlayerState_CornerKick and the manager to GameManagerState_Corner.
 */
using UnityEngine;
using Rewired;

public class GameManagerState_CornerKick_Prepare : GameManagerState_PrepareFreeKick
{
    private GamePlayer gameplayer;

    public GameManagerState_CornerKick_Prepare()
    {
    }

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        gameplayer = data.GamePlayerData;
    }

    public override void Leave()
    {
        base.Leave();
    }

    protected override void KickerNextState()
    {
        gameplayer.SetState<GamePlayerState_CornerKick>();
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnReady(int atkTeam)
    {
        game.SetPositionsToCorner(atkTeam);

        // If the defending team's first player is human-controlled, control switches to that
        // player, who then turns to face the ball before the kick.
        if (game.players[SimpleGameManager.Instance.GetEnemyTeam(atkTeam)][0].PlayerInput is Input_Human)
        {
            game.SwitchPlayer(game.players[SimpleGameManager.Instance.GetEnemyTeam(atkTeam)][0], false, false);
            game.players[SimpleGameManager.Instance.GetEnemyTeam(atkTeam)][0].LookAtBall();
        }
    }

    protected override void NextState()
    {
        game.SetState<GameManagerState_Corner>();
    }
}
