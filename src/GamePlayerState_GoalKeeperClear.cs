/*
 * Goalkeeper clearance built on GamePlayerState_Kicking. It forces the hands-clear animation,
 * raises a "clear" event, and launches the ball from the goalkeeper toward the world origin at a
 * random strength with a fixed upward component. The kicking base drives the timing, while this
 * class replaces the animation setup, the launch velocity and the follow-up. When the wait
 * animation ends, it moves to GamePlayerState_AfterShooting with GoNextState as its action.
 */
using UnityEngine;

public class GamePlayerState_GoalKeeperClear : GamePlayerState_Kicking {

    public float yStrength = 10;

    protected override void SetAnimationMethod() {
        player.SetAnimationMethod((int)SetAnimationForwardBackward, (int)SetAnimationRightLeft, player.Mover.SetFacingMovDirection, forwardAnimations, forwardAnimations, forwardAnimations, forwardAnimations);
        heightOffset = 1;
    }

    public override void Enter(FSMData data = null) {
        base.Enter(data);
    }

    public override void Leave() {
        base.Leave();
        player.Mover.DontBrake = 1;
        player.manager.Ball.DisableShooting();
    }

    protected override void Update() {
        player.PlayerRunInput();
        base.Update();
        CheckLooseDistance();
        CheckBallCloseness();
    }

    protected override void AirHit() {
        player.AnimationDemo.ForceAnimation("Clear With Hands");
        EventManager.TriggerEvent("clear", EventManager.Instance.GetEventData(player, 0, Vector3.zero, null));
    }
    protected override void ShootAnimation(float charge, Vector3 ballVelocity = new Vector3(), bool direct = false) {
        if (player.manager.Ball.transform.position.y > player.playerHeight * 0.4f) {
            player.AnimationDemo.ForceAnimation("Clear With Hands");
            player.manager.Ball.SetGravity(true);
        } else {
            player.AnimationDemo.ForceAnimation("Clear With Hands");
        }
        EventManager.TriggerEvent("clear", EventManager.Instance.GetEventData(player, 0, Vector3.zero, null));
    }

    protected override void OnWaitAnimation() {
        FSMData data = new FSMData();
        data.ActionData = GoNextState;
        data.StringData = "kick";
        data.FloatData = 0;
        player.SetState<GamePlayerState_AfterShooting>(data);
    }

    protected override void ShootBall(bool wasShoot = false, bool wasCenter = false, bool wasSuperShoot = false) {
        // Always forwards true as wasShoot, whatever flags arrive.
        base.ShootBall(true);
    }

    protected override Vector3 GetBallVelocityOnKick(float chargeFactor) {
        // Moves the debug shooting marker to a random integer z from -20 up to 19 while keeping
        // its x, since the integer Random.Range excludes the upper bound.
        player.GetDebugShooting().position = player.GetDebugShooting().position.x * Vector3.right + Vector3.forward * UnityEngine.Random.Range(-20, 20);
        // The direction points from the keeper toward the origin, so a keeper at (-45, 0, 0) kicks
        // along +x; strength is a random point between minStrength and maxStrength.
        Vector3 dir = (-player.transform.position).normalized;
        float str = Mathf.Lerp(minStrength, maxStrength, UnityEngine.Random.Range(0f, 1f));
        Debug.Log("clear gk dir " + dir + " str " + str);
        return YCalculator(dir, str, UnityEngine.Random.Range(0f, 1f));
    }

    protected virtual float GetShootStregth(float chargeFactor) {
        return Mathf.Lerp(minStrength, maxStrength, chargeFactor);
    }
    protected virtual Vector3 YCalculator(Vector3 kickDir, float strength, float chargeFactor) {
        // Example: direction (1, 0, 0), strength 20 and yStrength 10 give a velocity of (20, 10,
        // 0).
        return kickDir * strength + Vector3.up * yStrength;
    }
}
