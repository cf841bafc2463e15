/*
 * Lets a player make a ground pass of a ball that is still moving. Entry makes the mover follow
 * the ball, each frame reads run input before the base update, and a fast ball is kicked at once.
 */
using UnityEngine;
using DG.Tweening;
using Rewired;

public class GamePlayerState_LoosePassing : GamePlayerState_Passing
{
    public GamePlayerState_LoosePassing()
    {

    }

    public override void Enter(FSMData data = null)
    {

        base.Enter(data);
        player.Mover.MoveFunction = player.Mover.FollowBallMove;
    }

    public override void Leave()
    {
        base.Leave();
    }

    protected override void Update()
    {
        player.PlayerRunInput();

        base.Update();
        CheckLooseDistance();
    }

    protected override void ShootAnimation(float charge, Vector3 ballVelocity = new Vector3(), bool direct = false)
    {
        float spd = player.manager.Ball.Rb.velocity.sqrMagnitude;
        Debug.Log("ball sqrmag " + spd);
        if (spd > player.manager.sqrBallSpeedToDirectShoot)
        {
            ShootBall();
            base.ShootAnimation(charge, ballVelocity, true);
        }
        else
            base.ShootAnimation(charge, ballVelocity);
    }

    /// <summary>
    /// Unlike the loose deep pass and loose lob, this loose pass can never be cancelled.
    /// </summary>
    protected override bool CancelButton()
    {
        return false;
    }

}
