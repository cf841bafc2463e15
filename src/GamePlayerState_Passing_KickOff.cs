/*
 * Kick-off pass. The mover follows the ball, and the kick uses a fixed charge of 0.5 toward the
 * teammate nearest the kicker without switching control or the receiver's state. It raises a pass
 * event with that charge, and leaving the state moves the manager into play-on.
 */
using UnityEngine;

public class GamePlayerState_Passing_KickOff : GamePlayerState_Passing
{
    public GamePlayerState_Passing_KickOff()
    {

    }

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        player.Mover.MoveFunction = player.Mover.FollowBallMove;
    }

    public override void Leave()
    {
        base.Leave();
        player.manager.SetState<GameManagerState_PlayOn>(null);
    }

    protected override Vector3 GetBallVelocityOnKick(float chargeFactor)
    {
        chargeFactor = 0.5f;
        GamePlayer target = player.manager.GetClosetPlayerToPoint(player.GetTeam(), player.transform.position, player);
        TargetNextState(target);
        EventManager.TriggerEvent("pass", EventManager.Instance.GetEventData(player, 0, Vector3.zero, null, string.Empty, chargeFactor, null));
        return OnAutoAimTarget(target, chargeFactor);
    }

    /// <summary>
    /// Left empty so that the receiver keeps its current state and control does not move.
    /// </summary>
    protected override void TargetNextState(GamePlayer autoAimTarget)
    {

    }

    protected override void OnWaitAnimation()
    {
        base.OnWaitAnimation();
        // Stops the kicker after the base wait-animation handling.
        player.Rb.velocity = Vector3.zero;
    }
}
