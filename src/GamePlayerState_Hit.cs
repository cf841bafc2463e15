/*
 * Knockdown reaction. Enter disables area colliders, picks a fall animation from the angle between
 * the hit vector in the data and the model's facing, and knocks the ball loose if this player was
 * dribbling it. Update snaps the body to the ground when it falls to the manager's ground height.
 * It waits for the animator to enter and then leave a state tagged standup, after which OnFinish
 * restores the colliders and hands control to the human or Auto state.
 */
using UnityEngine;

public class GamePlayerState_Hit : GamePlayerState {
    [DebuggableFloat("[HIT]Hit recovery time", 0, 80, 0.1f)]
    public float duration = .4f;

    private bool start, hasJustEntered;

    private float timeLeft;
    private bool standingUp;

    public override void Enter(FSMData data = null) {
        base.Enter(data);
        Debug.Log("GamePlayerState_Hit");
        hasJustEntered = true;
        if (player == null) {
            player = GetComponentInParent<GamePlayer>();
        }
        player.enableAreaColliders(false);
        player.Mover.SetRunning(false);
        // The forward vector comes from the model's yaw: 0° gives (0, 0, 1) and 90° gives (1, 0,
        // 0).
        Vector3 direction = new Vector3(Mathf.Sin(Mathf.Deg2Rad * player.modelTransform.eulerAngles.y), 0,
            Mathf.Cos(Mathf.Deg2Rad * player.modelTransform.eulerAngles.y));
        // data must be non-null here. A dot product below -0.5 means more than 120° from facing,
        // and above 0.5 means within 60°; BoolData2 swaps which fall animation each of these uses.
        // Side hits use the groin animation when StringData is "Pants", and Hit To The Legs
        // otherwise.
        float dot = Vector3.Dot(data.Vector3Data.normalized, direction.normalized);
        if (dot < -.5f) {
            if (data.BoolData2) {
                player.AnimationDemo.ForceAnimation("Hit On Legs 0");
            } else {
                player.AnimationDemo.ForceAnimation("Fall Flat 0");
            }
        } else if (dot > .5f) {
            if (data.BoolData2) {
                player.AnimationDemo.ForceAnimation("Fall Flat 0");
            } else {
                player.AnimationDemo.ForceAnimation("Hit On Legs 0");
            }
        } else if (data.StringData == "Pants") {
            player.AnimationDemo.ForceAnimation("Kick To The Groin 0");
        } else {
            player.AnimationDemo.ForceAnimation("Hit To The Legs");
        }
        data.StringData = "standup";

        // This replaces the true set above: when BoolData is false, the next FixedUpdate zeroes
        // velocity once; when it is true, existing velocity is kept.
        hasJustEntered = !data.BoolData;
        // Update finishes only after a standup state has been seen and then left, so start records
        // whether one is already playing.
        if (player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).IsTag("standup")) {
            start = true;
        } else {
            start = false;
        }
        if (player.manager.Ball.Dribbler == player) {
            player.manager.Ball.SetState<BallState_Loose>();
        }

    }

    private void OnFinish() {
        player.enableAreaColliders(true);
        if (player.PlayerInput is Input_Human) {
            player.SetState<GamePlayerState_PlayerControlled>();
        }else{
            player.SetState<GamePlayerState_Auto>();
        }
    }

    public override void Leave() {
        base.Leave();
        // Leave turns physics back on after Update or the ground trigger froze the body.
        player.Rb.isKinematic = false;
    }

    private void FixedUpdate() {
        if (hasJustEntered) {
            hasJustEntered = false;
            player.Rb.velocity = Vector3.zero;
        }
    }

    private void Update() {
        // Only a body that is falling or at rest at or below gamePlayerY is snapped and frozen.
        if (player.Rb.velocity.y <= 0) {
            if (player.transform.position.y <= player.manager.gamePlayerY) {
                player.Rb.isKinematic = true;
                player.AddToGround();
                player.Rb.velocity = Vector3.zero;
            }
        }
        if (!player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).IsTag("standup")) {
            if (start) {
                OnFinish();
            }
        } else {
            start = true;
        }
        player.OnSwitchInput(true,false);
    }

    public override void OnPlayerTriggerEnter(Collider other) {
        if (other.gameObject.tag == "Ground" && player.Rb.useGravity) {
            if (player.Rb.velocity.y < 0) {
                player.Rb.isKinematic = true;
                player.AddToGround();
                player.Rb.velocity = Vector3.zero;
                EventManager.TriggerEvent("land", EventManager.Instance.GetEventData(player, 0, Vector3.zero, null));
            }
        }
    }

    public override bool CanBeSwitchTo() {
        return false;
    }
}
