/*
 * Defending variant that stands the player idle in place, anchors the pivot there and calls
 * SetCannontTouchBall. Each frame, after the base logic, it strikes a loose ball within about 22.4
 * units (500 squared). Once per entry, it may push-hit a marked attacker who comes within 2 units
 * during GameManagerState_PlayOn.
 */
using UnityEngine;

public class GamePlayerState_AutoDefense_Corner : GamePlayerState_AutoDefense{

    public override void Enter(FSMData data = null)
    {

        base.Enter(data);
        player.Rb.velocity = Vector3.zero;
        player.AnimationDemo.Animator.CrossFade("Standing Idle (1)", 0f);
        refPivotPoint = player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward;
        player.SetCannontTouchBall();

        checkAttack = false;

    }

    public override void Leave()
    {
        base.Leave();
    }

    bool checkAttack;

    protected override void Update()
    {
        base.Update();
        // An attacker whose y exceeds 30 in size is no longer marked.
        if (closesAttaker != null)
        {
            if (Mathf.Abs(closesAttaker.transform.position.y) > 30)
                closesAttaker = null;
        }

        if (player.manager.Ball.CurrentState as BallState_Loose)
        {
            if ((player.manager.Ball.transform.position - player.transform.position).sqrMagnitude < 500)
            {
                FSMData f = new FSMData("shot");
                f.BoolData = false;
                player.SetState<GamePlayerState_LooseBallStrike>(f);
                return;
            }
        }

        // checkAttack is set before the coin flip, so each entry gets one 50% roll.
        if (!checkAttack && (closesAttaker != null))
        {
            if ((closesAttaker.transform.position - player.transform.position).sqrMagnitude < 4 && player.manager.CurrentState as GameManagerState_PlayOn)
            {
                checkAttack = true;
                if (Random.Range(0f, 1f) < .5f)
                {
                    player.LookAtPoint(closesAttaker.transform.position);
                    player.TryToPushHit();
                }
            }
        }
    }
    
    protected override void FixedUpdate() {

        base.FixedUpdate();
    }
}
