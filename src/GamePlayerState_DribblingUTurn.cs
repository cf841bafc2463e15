/*
 * Runs a short U-turn while the player keeps the ball, then hands off to dribbling or to a pass,
 * shot or lob. Entry flips the model, slows the body and starts a turn animation. Presses during
 * the turn only record a pending action and its counter. The turn ends when the animation stops
 * turning (FixedUpdate) or when the team's exit test in Update passes, and GoDribbling then picks
 * the next state from the pending action.
 */
using UnityEngine;
using System;
using Rewired;

public class GamePlayerState_DribblingUTurn : GamePlayerState
{
    Ball ball;
    bool isMoving;
    Vector3 lastDirection;

    public float speedMultiplier=0.01f;
    /// <summary>
    /// Only one flag is true at a time: each press clears the other two, so the last button pressed
    /// decides how the turn ends.
    /// </summary>
    bool pass = false, shoot=false, lob=false;
    float passCounter=0, shootCounter=0, lobCounter= 0;
    float chargeTime;

    Func<bool> inputType;
    float iaTime;

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);

        pass = shoot = lob = false;
        passCounter = shootCounter = lobCounter = 0;

        if (player == null)
        {
            player = GetComponentInParent<GamePlayer>();
        }
        ball = player.manager.Ball;

        chargeTime = ((GamePlayerState_Shooting)player.GetState<GamePlayerState_Shooting>()).chargeTime;
        isMoving = false;
        player.AnimationDemo.SetBallPosession(true);
        player.Mover.UpdateRunning(false);
        player.AnimationDemo.SetTurningAround();

        Debug.Log("player.FacingDirection "+ player.FacingDirection);
        player.modelTransform.forward *=-1;
        // Scales the current velocity by speedMultiplier, so with 0.01 a run of 8 units/s becomes
        // 0.08 and the player nearly stops for the turn.
        player.Rb.velocity *= speedMultiplier;


        if (player.manager.IsTeamIA(player.GetTeam()))
        {
            iaTime = 0.25f;
            inputType = IAInput;
            lastDirection = player.FacingDirection;
        }
        else
        {
            inputType = HumanInput;
            player.Mover.MoveFunction = player.Mover.InputMove;
            lastDirection = player.Mover.InputMove();
            Debug.Log("initial direction " + lastDirection);
        }


    }

    public override void Leave()
    {
        base.Leave();

        Debug.Log("leave");



        player.FacingDirection = lastDirection;


        
        Debug.Log("player.FacingDirection " + player.FacingDirection);


    }

    public override bool CanBeSwitchTo()
    {
        return false;
    }

    void Update()
    {
        // GetButtonDown is true only on the frame a button goes down, so each press adds just that
        // frame's deltaTime to its counter.
        if (player.PlayerInput.GetButtonDown("pass"))
        {
            shoot = lob = false;
            pass = true;
            passCounter += Time.deltaTime;
            player.shootingBarBackground.SetActive(false);
        }
        else if (player.PlayerInput.GetButtonDown("shot"))
        {
            pass = lob = false;
            shoot = true;
            shootCounter += Time.deltaTime;
            player.shootingBarBackground.SetActive(true);
            // The bar shows the counter over chargeTime, capped at 1: with chargeTime 0.5 and a
            // counter of 0.02 the bar shows 0.04.
            if (shootCounter < chargeTime)
            {
                player.UpdateBar(shootCounter / chargeTime);
            }
            else
            {
                player.UpdateBar(1);
            }
        }
        else if (player.PlayerInput.GetButtonDown("lob"))
        {
            pass = shoot = false;
            lob = true;
            lobCounter += Time.deltaTime;
            player.shootingBarBackground.SetActive(false);
        }



        player.Mover.UpdateMovDir();

        

        player.PlayerRunInput();

        if(inputType.Invoke()){
            GoDribbling();
        }
    }

    bool IAInput(){
        iaTime -= Time.deltaTime;
        return iaTime <0;
    }

    bool HumanInput(){
        // Exits once the stick is roughly 60 to 120 degrees off the entry direction (|cos| below
        // 0.5), e.g. entry (1,0,0) and stick (0,0,1) give 0. A released stick normalizes to zero,
        // so it also exits.
        return Mathf.Abs(Vector3.Dot(player.Mover.InputMove().normalized, lastDirection.normalized))<0.5f;
    }

    void FixedUpdate()
    {
        if(!player.AnimationDemo.IsTurning())
        {
            player.AnimationDemo.apply180();
            GoDribbling();
        }

    }

    void GoDribbling(){
        // With no pending action the player keeps dribbling; otherwise the ball is stopped and the
        // held counter goes to the next state as FloatData.
        if (!pass && !shoot && !lob)
        {
            FSMData data = new FSMData();
            data.BoolData = true;
            player.SetState<GamePlayerState_Dribbling>(data);
        }
        else if (pass)
        {
            player.manager.Ball.SetVelocity(Vector3.zero);
            FSMData data = new FSMData("pass");
            data.FloatData = passCounter;
            player.SetState<GamePlayerState_Passing>(data);
        }
        else if (shoot)
        {
            player.manager.Ball.SetVelocity(Vector3.zero);
            FSMData data = new FSMData("shot");
            data.FloatData = shootCounter;
            player.SetState<GamePlayerState_Shooting>(data);
        }
        else if (lob)
        {
            player.manager.Ball.SetVelocity(Vector3.zero);
            FSMData data = new FSMData("lob");
            data.FloatData = lobCounter;
            player.SetState<GamePlayerState_Lobbing>(data);
        }
    }
}
