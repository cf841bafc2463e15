/*
 * Mirrors dribbling on a client that lacks authority over the ball. It reuses the base Enter and
 * follow movement but ignores collisions and triggers, and it never falls back to loose by itself.
 * Its Leave skips the base cleanup: it only disables itself, stops the follow and clears the
 * dribbler.
 */
using UnityEngine;

public class BallState_Dribbling_Remote : BallState_Dribbling {

    public override void Awake()
    {
        base.Awake();
    }

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);

        if (ball==null)
        {
            ball = this.GetComponentInParent<Ball>();
        }

        print("ball state ENTER Dribbling REMOTE");
    }

    public override void Update()
    {
    }


    public override void FixedUpdate()
    {
        ball.ballPlayerFollow.FixedUpdate();
    }

    public override void Leave()
    {
        base.enabled = false;
        ball.ballPlayerFollow.NullUpdate();
        SimpleGameManager.Instance.Ball.Dribbler = null;
        print("ball state LEAVE Dribbling rEMOTE"+ball.Rb.velocity);
    }



    public override void OnBallCollisionEnter(Collision hit)
    {
        
    }

    public override void OnBallTriggerEnter(Collider col)
    {
        
    }
}
