/*
 * Attacker variant that freezes the player in idle on entry and anchors the waypoint at the
 * current spot. It never runs toward the ball.
 */
using UnityEngine;

public class GamePlayerState_AutoAttack_Corner : GamePlayerState_AutoAttack {

    public override void Enter(FSMData data = null)
    {

        base.Enter(data);
        allowRun = false;
        player.Rb.velocity = Vector3.zero;
        player.AnimationDemo.Animator.CrossFade("Standing Idle (1)", 0f);
        player.Mover.StopMovement();
        refPivotPoint = player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward;
        player.Mover.SetRunning(false);

    }

    public override void Leave()
    {
        base.Leave();

    }

    protected override void FixedUpdate() {

        base.FixedUpdate();
    }

    protected override Vector3 getWaipointDirection()
    {

        // Defenders get a zero vector, so they hold the spot.
        if (player.IsDefender)
            return Vector3.zero;

        return base.getWaipointDirection();
    }
}
