/*
 * Runs a player's sliding tackle as a timed state. Enter starts the animation, swaps the area
 * colliders for the tackle collider and resets the timers. FixedUpdate then pushes the body along
 * its facing direction at falling speeds, while trigger contacts settle fouls, penalties and ball
 * steals. Update ends the state once the tackle animation has finished, going to dribbling if the
 * ball was stolen and to automatic play otherwise, and Leave restores the colliders and snaps the
 * animator to idle.
 */
using UnityEngine;

public class GamePlayerState_Tackling : GamePlayerState
{
    private float time;
    private float slowTime;
    private float slowTime2;
    private float slowSpeed = 1f;
    private float slowSpeed2 = 0.6f;
    private bool hasJustEntered;
    public float timeLeft;
    public float speed = 1.4f;
    public float coolDownDuration = 1.4f;
    private float coolDownTimeLeft;
    private bool touchTheBall;
    private bool gotBall;
    Vector3 tackleDirection = Vector3.zero;

    public override void Enter(FSMData data = null)
    {
        // Speed phases, all counted down from 1.6 s: full speed until 1.1 s remain, slowSpeed
        // until 0.6 s, then slowSpeed2; with speed 1.4 these are 1.4, 0.49 and 0.252.
        time = 1.6f;
        slowTime = 1.1f;
        slowTime2 = 0.6f;
        slowSpeed = speed * 0.35f;
        slowSpeed2 = speed * 0.18f;
        base.Enter(data);
        touchTheBall = false;
        if (player == null)
            player = GetComponentInParent<GamePlayer>();
        hasJustEntered = true;
        player.AnimationDemo.SetTackling();
        // timeLeft only starts falling once time is below zero, so the slide keeps slowSpeed2 for
        // another coolDownDuration seconds before stopping.
        timeLeft = coolDownDuration;
        player.enableAreaColliders(false);
        player.enableTackleCollider(true);
        gotBall = false;
        EventManager.TriggerEvent("tackle", EventManager.Instance.GetEventData(player));
    }

    public override bool CanBeSwitchTo()
    {
        return false;
    }
    public override void Leave()
    {
        base.Leave();
        player.enableTackleCollider(false);
        player.enableAreaColliders(true);
        Debug.Log("tackle leave");
        player.AnimationDemo.Animator.CrossFade("Standing Idle (1)", 0);
    }
    void Update()
    {
        player.OnSwitchInput(force: true);
        time -= Time.deltaTime;
        // The state cannot end before the 1.6 s slide has run, and after that it waits for layer 0
        // to leave any state tagged "tackle".
        if (time<0.0f)
        {
            timeLeft -= Time.deltaTime;
            if (!player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).IsTag("tackle"))
            {                
                if(gotBall)
                {
                    player.SetState<GamePlayerState_Dribbling>();

                }else
                {
                    player.SetState<GamePlayerState_Auto>();
                }
            }
        }
    }

    void FixedUpdate()
    {

        if (timeLeft > 0.0f)
        {
            player.Rb.velocity = player.FacingDirection.normalized * (time >= slowTime ? speed : (time >= slowTime2 ? slowSpeed : slowSpeed2));
        }
        else
        {
            player.Rb.velocity = Vector3.zero;
        }
    }

    public override void OnPlayerTriggerEnter(Collider other)
    {
        base.OnPlayerTriggerEnter(other);
        // Once the ball has been touched, player contacts are ignored; before that every contact
        // fires a foul or penalty event, but a free kick is given only against an opponent with
        // fouls enabled.
        if (other.gameObject.CompareTag("Player") && !touchTheBall)
        {
            GamePlayerCollider playerCollider = other.GetComponent<GamePlayerCollider>();
            GamePlayer otherPlayer = playerCollider.Player;
            // The area is chosen by whether this player's team is non-zero, and a victim inside it
            // turns the event into "penalty".
            bool isPenalty = player.manager.IsOnArea(otherPlayer.transform.position, player.GetTeam() != 0);
            string stringEvent = "foul";
            if (isPenalty)
            {
                stringEvent = "penalty";
            }
            if (player.manager.injured)
                otherPlayer.Injured = true;
            if (otherPlayer.CurrentState is GamePlayerState_Dribbling)
            {

                FSMData data = new FSMData();
                data.Vector3Data = player.FacingDirection;

                Ball ball = player.manager.Ball;
                ball.SetState<BallState_Loose>();
                otherPlayer.enableAreaColliders(false);
                otherPlayer.SetState<GamePlayerState_Hit>(data);

            }


            if (player.GetTeam() != otherPlayer.GetTeam() && player.manager.foulEnable)
                player.manager.OnFreeKick(otherPlayer.transform.position, otherPlayer.GetTeam());



            EventManager.TriggerEvent(stringEvent, EventManager.Instance.GetEventData(player));
        }
        else if(other.gameObject.CompareTag("Ball"))
        {
            EventManager.TriggerEvent("ball recover", EventManager.Instance.GetEventData(player));

            touchTheBall = true;
            Ball ball = player.manager.Ball;
            // The steal needs a dribbled ball whose last toucher is still dribbling; the ball then
            // follows this player's model, and gotBall makes Update switch to dribbling.
            if (ball.CurrentState is BallState_Dribbling && ball.LastPlayerTouched.CurrentState is GamePlayerState_Dribbling)
            {
                GamePlayer previusPlayer = ball.LastPlayerTouched;
                gotBall = true;
                ball.LastPlayerTouched = player;
                ball.ballPlayerFollow.SetNewPlayer(player.modelTransform.transform);
                ball.ballPlayerFollow.InitiateBallFollow();
                player.manager.OnBallStole(player, previusPlayer);
            }
        } 
    }

}
