/*
 * Stops a player and holds it idle. Enter zeroes velocity, sets movement method -1 and stops
 * running, skipping any component the player lacks, then grounds it. Update reapplies the idle
 * animation every frame.
 */
using UnityEngine;

public class GamePlayerState_Iddle : GamePlayerState {
    public override void Enter(FSMData data = null) {
        base.Enter(data);
        if (player == null) {
            player = GetComponentInParent<GamePlayer>();
        }
        if (player.Rb != null) {
            player.Rb.velocity = Vector3.zero;
        }
        if(player.Mover != null) {
            player.Mover.SetMovementMethod(-1);
            player.Mover.SetRunning(false);
        }
        player.AddToGround();
        if(player.AnimationDemo != null) {
            player.AnimationDemo.GoIdle();
        }
    }

    public override void Leave() {
        base.Leave();
    }

    public void Update() {
        player.AnimationDemo.GoIdle();
    }

    private void FixedUpdate() {
    }
}
