/*
 * Plays a push attack. Enter stops the player, fires the "pushTry" event and starts the push
 * animation. Part way through the animation, Update checks once for an opponent near the right
 * hand to knock down. When the animation time is over it hands control back to human input, or for
 * AI players chases a loose ball or returns to automatic play.
 */
using UnityEngine;
using System;

public class GamePlayerState_TryToHit : GamePlayerState
{
    private const float X_COLLISION = 3.7f;
    private const float Y_COLLISION = 2.0f;
    private bool allreadyHit;
    public Func<Vector3> prevAction;
    private float currentTime;
    private float animationDuration;
    [Range(0.0f, 1.0f)]
    public float hitMoment = 0.2f;
    public float hitStr = 5f;
    public float hitSqrDistance = 5f;
    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        if (player == null)
            player = GetComponentInParent<GamePlayer>();
        Debug.Log("push");
        EventManager.TriggerEvent("pushTry",EventManager.Instance.GetEventData(player));
        animationDuration = 0.65f;
        player.AnimationDemo.Animator.SetTrigger("Push");
        allreadyHit = false;
        currentTime = 0.0f;
        player.Mover.StopMovement();
        player.Mover.PreInvokeStart(1.3f);
        Debug.Log("trytohit " +player.FacingDirection+" "+ player.modelTransform.forward);
        player.LookAtDirection(player.FacingDirection);
    }

    public override void Leave()
    {
        base.Leave();
    }

    public override bool CanBeSwitchTo()
    {
        return false;
    }

    void Update()
    {
        currentTime += Time.deltaTime;
        //checkHit
        if (!allreadyHit)
        {
            // With the defaults the single check happens after 0.65 × 0.2 = 0.13 s; allreadyHit
            // keeps it from repeating and lets the exit branch run on later frames.
            if (currentTime > animationDuration * hitMoment)
            {
                allreadyHit = true;
                // (team + 1) % 2 picks the opposing team index, 1 for team 0 and 0 for team 1.
                GamePlayer hitted = player.manager.CheckHitCollition((player.GetTeam()+1)%2, player.rightHand.position, hitSqrDistance);
                if (hitted != null)
                {
                    
                    // Players already hit, dodging or waiting on an animation are not hit again.
                    if (!(hitted.CurrentState is GamePlayerState_WaitAnimation) &&
                        !(hitted.CurrentState is GamePlayerState_Hit) &&
                        !(hitted.CurrentState is GamePlayerState_Dodge))
                    {
                        // Outside the tutorial, a hit only lands during play-on and when the
                        // goalkeeper check accepts the target.
                        if ((player.manager.CheckGoalkeeperHit(hitted) && player.manager.CurrentState is GameManagerState_PlayOn) || player.manager.tutorial)
                        {
                            FSMData data = new FSMData();
                            
                            int side = 1;
                            // The event side is 0 when the other team is AI-controlled, otherwise
                            // 1.
                            if (player.manager.IsTeamIA(player.OtherTeam))
                                side = 0;
                            EventManager.TriggerEvent("pushhit", EventManager.Instance.GetEventData(player,side));
                            data.Vector3Data = player.FacingDirection;
                            data.BoolData = true;
                            if (hitted == player.manager.Ball.Dribbler)
                                player.manager.Ball.SetState<BallState_Loose>();
                            data.BoolData2 = true;
                            hitted.SetState<GamePlayerState_Hit>(data);
                            hitted.SetGravity(true);
                            // Launches the victim along facing plus up; facing (1, 0, 0) with
                            // hitStr 5 gives (5, 5, 0).
                            hitted.Rb.velocity = (data.Vector3Data + Vector3.up) * hitStr;
                        }
                    }
                }
            }
        }
        else
        {
            if (currentTime > animationDuration)
            {
                if (player.PlayerInput is Input_Human)
                {
                    player.SetState<GamePlayerState_PlayerControlled>();
                }
                else
                {
                    if (player.manager.Ball.CurrentState is BallState_Loose)
                    {
                        player.SetState<GamePlayerState_GoToBallAWhile>(new FSMData(3f));
                    }
                    else
                    {
                        player.SetState<GamePlayerState_Auto>();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Left empty so that trigger contacts during a push do nothing, not even the base handling.
    /// </summary>
    public override void OnPlayerTriggerEnter(Collider other)
    {
        
    }
}
