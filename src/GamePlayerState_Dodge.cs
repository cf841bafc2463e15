/*
 * Drives a ground dodge: Enter turns on the tackle collider and fixes the heading to the current
 * facing, FixedUpdate overwrites the rigidbody velocity with speed times that heading, and Update
 * switches to dribbling once the animator state is no longer tagged "dodge".
 */
using UnityEngine;

public class GamePlayerState_Dodge : GamePlayerState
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

        player.enableTackleCollider(true);
        direction = player.FacingDirection;
        player.AnimationDemo.Animator.CrossFade("Dodge", 0);
    }
    public override void Leave()
    {
        base.Leave();
        player.enableTackleCollider(false);
    }
    void Update()
    {
        counter -= Time.deltaTime;
        if (!player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).IsTag("dodge"))
        {
            var ddd = new FSMData();
            ddd.BoolData = true;
            player.SetState<GamePlayerState_Dribbling>(ddd);
        }
    }

    protected virtual void FixedUpdate()
    {
        // Set every physics step, so with speed 1.5 the player moves 1.5 units per second along
        // the heading captured in Enter, regardless of the velocity it had before.
        player.Rb.velocity = speed * direction;
    }

    public override void OnPlayerTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            var p = other.GetComponent<GamePlayerCollider>();
            var pp = p.Player;
            var fsm = new FSMData();
            fsm.Vector3Data = player.FacingDirection;
            // The struck player's area colliders are turned off and it is sent to Hit, with this
            // player's facing as the vector data.
            pp.enableAreaColliders(false);
            pp.SetState<GamePlayerState_Hit>(fsm);
        }
    }

}
