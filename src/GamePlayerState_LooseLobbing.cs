/*
 * Lets a player lob a ball that is still moving. Entry makes the mover follow the ball, and each
 * frame reads run input before the base update, then checks the loose distance.
 */
using UnityEngine;
using DG.Tweening;
using Rewired;

public class GamePlayerState_LooseLobbing : GamePlayerState_Lobbing
{
    public GamePlayerState_LooseLobbing()
    {

    }

    public override void Enter(FSMData data = null)
    {

        base.Enter(data);
        player.Mover.MoveFunction = player.Mover.FollowBallMove;
    }


    protected override void Update()
    {
        player.PlayerRunInput();
        base.Update();
        CheckLooseDistance();
    }

    protected override bool CancelButton()
    {
        // Cancelling needs both the base button check and cannotCancel to be unset.
        return base.CancelButton() && !cannotCancel;
    }

    protected override void ShootAnimation(float charge, Vector3 ballVelocity = new Vector3(), bool direct = false)
    {
        float spd = player.manager.Ball.Rb.velocity.sqrMagnitude;
        Debug.Log("ball sqrmag " + spd);
        // Above the squared-speed threshold the ball leaves at once and the direct animation
        // variant plays. Otherwise the normal lob animation runs.
        if (spd > player.manager.sqrBallSpeedToDirectShoot)
        {
            ShootBall();
            base.ShootAnimation(charge, ballVelocity, true);
        }
        else
            base.ShootAnimation(charge, ballVelocity);
    }

}
