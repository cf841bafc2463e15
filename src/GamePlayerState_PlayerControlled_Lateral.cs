/*
 * Variant of the player-controlled state whose Update only animates and runs on input, skipping
 * the base class's ball-state checks, push and switch input, while Enter, Leave and FixedUpdate
 * act as in the base.
 */
using UnityEngine;

public class GamePlayerState_PlayerControlled_Lateral : GamePlayerState_PlayerControlled
{
    GamePlayer lateralPlayer;

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
    }

    public override void Leave()
    {
        
        base.Leave();
    }

    public override void Update()
    {
        player.Mover.UpdateAnimation();
        player.PlayerRunInput();
    }

    public override void OnPlayerTriggerEnter(Collider other)
    {
        base.OnPlayerTriggerEnter(other);
    }

    private void FixedUpdate()
    {
        player.Mover.FixedUpdate();
        player.UpdateRunningBar();
    }
}
