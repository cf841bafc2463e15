/*
 * Holds a player after a shot until the kick animation ends, then hands control to
 * GamePlayerState_Auto, refusing switches in the meantime.
 */
using UnityEngine;

public class GamePlayerState_AfterShot : GamePlayerState {
    bool start ;

    public override void Enter( FSMData data = null) {
        base.Enter(data);
        if (player == null) {
            player = GetComponentInParent<GamePlayer>();
        }
        // Velocity is zeroed only when the player is exactly at y = 0; an airborne player keeps
        // its momentum.
        if (player.transform.position.y == 0) {
            player.Rb.velocity = Vector3.zero;
        }
        start = false;

        player.AnimationDemo.Animator.SetBool("Walking", false);
        player.AnimationDemo.Animator.SetBool("Jogging", false);
        player.AnimationDemo.Animator.SetBool("Running", false);
        player.Mover.SetRunning(false);
    }

    /// <summary>
    /// Flattens the player onto y = 0. If gravity is still on, it also turns gravity off and drops
    /// vertical velocity.
    /// </summary>
    public override void Leave() {
        base.Leave();
        player.transform.position = player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward;

        if ( player.Rb.useGravity ) {
            player.SetGravity( false );
            player.transform.position = (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward);
            player.Rb.velocity = player.Rb.velocity.x * Vector3.right + player.Rb.velocity.z * Vector3.forward;
        }
    }

    /// <summary>
    /// Without gravity the player leaves at once. Otherwise it waits for an animation tagged kick
    /// to begin and then to end, so a kick that has not started yet is not taken for one that has
    /// finished.
    /// </summary>
    void Update () {
        if ( !player.Rb.useGravity ) {
            player.SetState<GamePlayerState_Auto>();
        }
        else if ( !start ) {
            if ( player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo( 0 ).IsTag( "kick" ) ) {
                start = true;
            }
        }
        else
            if ( !player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo( 0 ).IsTag( "kick" ) ) {
            Debug.Log( "go auto" );
            player.SetState<GamePlayerState_Auto>();
        }


    }

    public override bool CanBeSwitchTo() {
        return false;
    }

    public override void OnPlayerTriggerEnter(Collider other) {
        if (other.gameObject.tag == "Ground") {
            player.OnGroundTouch();
        }
    }
}
