/*
 * Shot taken at a loose ball while the player follows it. Each frame, besides the base shooting
 * flow, it reads run input and checks distance and closeness to the ball. A ball higher than 90%
 * of the player's height counts as aerial, which switches the strength range, the launch formula
 * and the back-shot multiplier. A ball already faster than the manager's threshold is struck at
 * once with the direct animation.
 */
using Rewired;
using System;
using UnityEngine;

public class GamePlayerState_LooseBallStrike : GamePlayerState_Shooting
{
    public AnimationCurve yAerealCurve;
    public float minStrengthAereal = 22f;
    public float maxStrengthAereal = 27f;
    public float speedAerealVariationMultiplier = 0.08f;
    [Range(0f, 1f)]
    public float redirectionMultiplier = 0.8f;
    public float aerealStrengthMultiplier = 0.8f;
    public float aerealBackShootMultiplier = 1.1f;

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        player.Mover.MoveFunction = player.Mover.FollowBallMove;
    }

    protected override void Aim()
    {
        if (!player.Rb.useGravity)
        {
            base.Aim();
        }
    }

    protected override void SetAnimationMethod()
    {
        player.SetAnimationMethod(AnimationMethods.WALK, 1, new Action(player.Mover.SetFacingMovDirection), forwardAnimations, forwardAnimations, forwardAnimations, forwardAnimations);
    }

    protected override void Update()
    {
        player.PlayerRunInput();
        base.Update();
        CheckLooseDistance();
        CheckBallCloseness();
    }

    protected override bool CancelButton()
    {
        // Cancelling is also blocked while cannotCancel is set.
        return base.CancelButton() && !cannotCancel;
    }

    protected override void ShootAnimation(float charge, Vector3 ballVelocity = default(Vector3), bool direct = false)
    {
        float sqrMagnitude = player.manager.Ball.Rb.velocity.sqrMagnitude;
        Debug.Log("ball sqrmag " + sqrMagnitude);
        // A ball moving faster than the manager's squared speed threshold is struck immediately
        // and uses the direct animation.
        if (sqrMagnitude > player.manager.sqrBallSpeedToDirectShoot)
        {
            ShootBall(false, false, false);
            base.ShootAnimation(charge, ballVelocity, true);
        }
        else
        {
            base.ShootAnimation(charge, ballVelocity, false);
        }
    }

    private bool IsAereal()
    {
        // Example: a player height of 1.8 makes any ball above 1.62 aerial.
        return player.manager.Ball.transform.position.y > player.playerHeight * 0.9f;
    }

    public override void Leave()
    {
        base.Leave();
    }

    protected override float GetShootStregth(float chargeFactor)
    {
        if (IsAereal())
        {
            return Mathf.Lerp(minStrengthAereal, maxStrengthAereal, chargeFactor);
        }
        return base.GetShootStregth(chargeFactor);
    }

    protected override Vector3 YCalculator(Vector3 kickDir, float strength, float chargeFactor)
    {
        if (IsAereal())
        {
            Debug.Log(player.manager.Ball.Rb.velocity);
            Vector3 normalized = player.manager.Ball.Rb.velocity.normalized;
            float num = Vector3.Dot(-normalized, kickDir);
            // An aerial shot adds the incoming ball speed along the kick, weighted by how far the
            // kick turns the ball back. (dot + 1) / 2 is 1 for a straight return, 0.5 at right
            // angles and 0 when kicked onward. A 10 m/s ball sent straight back gains 10 × 0.8 =
            // 8.
            return kickDir * (strength * aerealStrengthMultiplier + speedAerealVariationMultiplier * Mathf.Clamp01(player.Rb.velocity.sqrMagnitude)) + Vector3.up * yAerealCurve.Evaluate(chargeFactor) + player.manager.Ball.Rb.velocity.magnitude * kickDir * ((num + 1f) * 0.5f * redirectionMultiplier);
        }
        return base.YCalculator(kickDir, strength, chargeFactor);
    }

    protected override float GetShootMultiplier()
    {
        if (IsAereal())
        {
            return aerealBackShootMultiplier;
        }
        return backShootMultiplier;
    }
}
