/*
 * Plays an air dodge. Enter picks the standing or running clip by whether the rigidbody is moving
 * and raises "jumpTry". Once the animator leaves the "dodge"-tagged state, Update raises "land"
 * and returns to dribbling. Unlike the ground dodge, velocity is never set here.
 */
using UnityEngine;

public class GamePlayerState_DodgeAir : GamePlayerState
{
    private Vector3 direction;
    public float speed = 1.5f;
    public float energy = 0.1f;
    private float counter;
    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        if (player == null)
            player = GetComponentInParent<GamePlayer>();
        direction = player.FacingDirection;
        // Only an exactly zero velocity selects the standing clip; any drift picks the running
        // one.
        if (player.Rb.velocity.sqrMagnitude == 0)
            player.AnimationDemo.Animator.CrossFade("Dodge Air", 0);
        else
            player.AnimationDemo.Animator.CrossFade("Dodge Air Run", 0);
        EventManager.TriggerEvent("jumpTry", EventManager.Instance.GetEventData(player));
    }
    public override void Leave()
    {
        base.Leave();
    }
    void Update()
    {
        counter -= Time.deltaTime;
        if (!player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).IsTag("dodge"))
        {
            EventManager.TriggerEvent("land", EventManager.Instance.GetEventData(player));
            var ddd = new FSMData();
            ddd.BoolData = true;
            player.SetState<GamePlayerState_Dribbling>(ddd);
        }
    }
}
