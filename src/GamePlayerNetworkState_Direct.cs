/*
 * Makes a player follow replicated data. Enter switches animation to network-direct and makes the
 * rigidbody non-kinematic so that velocity applies. Each physics step then sets velocity to the
 * received velocity plus the flat gap to the received position, and copies the received rotation.
 */
using UnityEngine;


public class GamePlayerNetworkState_Direct : GamePlayerNetworkState {

    public override void Enter (FSMData data = null ) {
        base.Enter( data );
        if ( player == null ) {
            player = GetComponentInParent<GamePlayer>(); 
        }

        player.Mover.SetAnimationMethod( -2 );
        player.Rb.isKinematic = false;
    }

    public override void Leave() {
        base.Leave();
    }

    public void Update() {
    }

    private void FixedUpdate() {
        player.Mover.UpdateAnimation();
        player.Rb.velocity = player.networkInfo.LastVelocity - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward) + (player.networkInfo.LastPosition.x * Vector3.right + player.networkInfo.LastPosition.z * Vector3.forward);
        player.modelTransform.rotation = player.networkInfo.LastRotation;
    }
}
