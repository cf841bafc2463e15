/*
 * Moves a player to a ground-plane target supplied in FSMData and calls the supplied OnReady
 * callback on arrival. Unless told to ignore it, it also calls OnReady as soon as the ball is
 * being dribbled. It inherits the run setup but overrides Update without calling base, so the base
 * countdown and next-state choice never run here.
 */
using UnityEngine;

public class GamePlayerState_GoToPosition : GamePlayerState_GoToBallAWhile {
    protected Vector3 destiny;
    protected System.Action OnReady;
    private float lastDist;
    private bool ignoreDribbling;
    private float minDist = 1;

    public override void Enter(FSMData data = null) {
        base.Enter(data);
        ignoreDribbling = false;
        if (data != null) {
            // Vector3Data's y is dropped, and BoolData disables the dribbling check. FloatData
            // becomes the arrival threshold against a squared distance, so 4 means within 2 units.
            destiny = data.Vector3Data.x * Vector3.right + data.Vector3Data.z * Vector3.forward;
            OnReady = data.ActionData;
            minDist = data.FloatData;
            lastDist = float.MaxValue;
            ignoreDribbling = data.BoolData;
        } else {
            // Without data there is no target, so the player goes straight to Auto.
            player.SetState<GamePlayerState_Auto>();
        }
    }

    public override void Leave() {
        base.Leave();
        player.Rb.velocity = Vector3.zero;
    }

    protected override void Update() {
        player.Mover.UpdateAnimation();

        if (ignoreDribbling || !(player.manager.Ball.CurrentState is BallState_Dribbling)) {
            float distCurrent = (player.transform.position - destiny).sqrMagnitude;
            if (distCurrent < minDist) {
                player.Rb.velocity = Vector3.zero;
                OnReady();
            } else {
                player.OnLooseInput();
            }
            lastDist = distCurrent;
        } else {
            OnReady();
        }
    }

    protected override Vector3 getBallDirection() {
        return destiny.x * Vector3.right + destiny.z * Vector3.forward - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward);
    }
}
