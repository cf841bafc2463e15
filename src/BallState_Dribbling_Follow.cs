/*
 * Ball state in which the ball follows its dribbler through ballPlayerFollow.
 */
using UnityEngine;

public class BallState_Dribbling_Follow : BallState_Dribbling
{
    public override void Enter(FSMData data = null)
    {
        base.Enter(data);

        // data must carry a GamePlayer in MonoData; the cast fails otherwise.
        ball.Dribbler = (GamePlayer)data.MonoData;
        ball.LastPlayerTouched = ball.Dribbler;

        ball.ballPlayerFollow.SetNewPlayer(ball.Dribbler.modelTransform.transform, false);
        
    }

    void FixedUpdate(){
        ball.ballPlayerFollow.FixedUpdate();
    }
}
