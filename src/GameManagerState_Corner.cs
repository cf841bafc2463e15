/*
 * Holds the ball dead during a corner: Enter fires the corner event, plays video 4 and stops the
 * ball, and Update zeroes its velocity every frame while this state lasts.
 */
using UnityEngine;


public class GameManagerState_Corner : GameManagerState
{
    public GameManagerState_Corner()
    {
    }

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        EventManager.TriggerEvent("corner", EventManager.Instance.GetEventData(null, 1));
        game.GetVideoInstance.PlayVideo(4, true);
        game.Ball.StopBall();
    }

    protected override void Update()
    {
        base.Update();
        game.Ball.SetVelocity(Vector3.zero);
    }

    public override void Leave()
    {
        base.Leave();
    }
}
