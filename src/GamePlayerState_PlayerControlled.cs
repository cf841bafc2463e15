/*
 * Runs a human-controlled player while the state machine holds this state. Enter either hands
 * straight over to dribbling, when this player still carries the ball in open play or penalties,
 * or sets up idle animation, input-driven movement, the speed trail and the off-screen indicator
 * of the controlling input id. Update chooses each frame between loose-ball input, the reaction to
 * the other team having the ball, a push attempt and plain running, and FixedUpdate advances the
 * mover. Leave and DisableHudPointer release the indicator slot that Enter filled.
 */
using UnityEngine;
public class GamePlayerState_PlayerControlled : GamePlayerState
{
    public float walkSpeedAnimationAt;
    public float jogSpeedAnimationAt = 0.5f;
    public float runSpeedAnimationAt = 1.5f;
    public string[] forwardAnimations;
    public outsideIndicator[] outsideIndicators;

    public void Start()
    {
        
    }

    public override void OnPowerUpSpeed(bool active)
    {
        if(active)
        {
            player.StartPlayerTrail();
        }
        else
        {
            player.StopPlayerTrail();
        }
        
    }

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        if(player==null)
        {
            player= transform.parent.GetComponent<GamePlayer>();
        }
        if (!player.manager.tutorial)
        {
            if (player.manager.PowerUpsManager.IsPowerUpActive<PowerUp_Speed>(player.GetTeam()))
            {
                player.StartPlayerTrail();
            }
            else
            {
                player.StopPlayerTrail();

            }
        }
        if (!player.HasAnimDemo())
        {
            Debug.LogError("No hay animation demo en el player");
            player.Init(player.manager, false);
        }
        player.AnimationDemo.setRunning(false);
        player.AnimationDemo.SetBallPosession(false);
        if(player.manager.Ball.LastPlayerTouched!=null)
        {
            // Open play or penalties, this player touched the ball last and it is being dribbled:
            // control resumes in the dribbling state and none of the setup below runs.
            if(((player.manager.CurrentState is GameManagerState_PlayOn)||(player.manager.CurrentState is GameManagerState_PenaltiesOn))&&player.manager.Ball.LastPlayerTouched==player&&player.manager.Ball.CurrentState is BallState_Dribbling)
            {
                player.SetState<GamePlayerState_Dribbling>();
                return;
            }
        
        }
        player.AnimationDemo.GoIdle();
        player.enableAreaColliders(true);
        if (player.manager.Ball.LastPlayerTouched!=null)
        {
            // Attack mode when the last toucher is a teammate, defence mode otherwise; skipped
            // while nobody has touched the ball.
            player.AnimationDemo.ModoAtk(player.GetTeam()==player.manager.Ball.LastPlayerTouched.GetTeam());
        }
        player.SetAnimationMethod(2, 2, player.Mover.SetFacingMovDirection, forwardAnimations, forwardAnimations, forwardAnimations, forwardAnimations);
        player.Mover.MoveFunction = player.Mover.InputMove;
        player.Mover.DontBrake = 1;
        if(player.manager.CurrentState is GameManagerState_InitialKick)
        {
            // At kick-off a player within about 7.07 units of the ball (squared distance 50) gets
            // a zero move vector: 5 units gives 25 and pins the player, 8 units gives 64 and
            // leaves input control.
            if((player.transform.position - player.manager.Ball.transform.position).sqrMagnitude < 50.0f)
            {
                player.Mover.MoveFunction = () => { return Vector3.zero; };
            }
        }
        player.manager.ApplyPlayerToUI(player);
        player.AddToGround();
        outsideIndicator[] oO = FindObjectsOfType<outsideIndicator>();
        // Each indicator goes into the slot of its own id, so ids must lie in 0 to 3; slots
        // without one stay null.
        outsideIndicators = new outsideIndicator[4];
        for (int i = 0; i < oO.Length; i++)
        {
            
            outsideIndicators[oO[i].id] = oO[i];
        }
        // An id of -1 means no controlling input; it, ids past the array and empty slots are
        // skipped.
        if(player.PlayerInput.GetId()!=-1&&player.PlayerInput.GetId()<outsideIndicators.Length&&outsideIndicators[player.PlayerInput.GetId()] != null)
        {
            outsideIndicators[player.PlayerInput.GetId()].setPlayer(player.gameObject);
        }
    }

    public override void Leave()
    {
        player.Mover.SetTired(false);
        if (player.PlayerInput.GetId() != -1 && player.PlayerInput.GetId() < outsideIndicators.Length && outsideIndicators[player.PlayerInput.GetId()] != null)
        {
            outsideIndicators[player.PlayerInput.GetId()].unSetPlayer();
        }
        player.StopPlayerTrail();
        base.Leave();
    }

    public virtual void Update()
    {
        if(player==null)
        {
            return;
        }
        player.Mover.UpdateAnimation();
        if (player.manager.Ball.CurrentState is BallState_Loose)
        {
            // A loose ball gives the non-possession reaction to a player whose team did not touch
            // it last, unless loose input is allowed; otherwise loose-ball input runs.
            if (player.manager.Ball.LastPlayerTouched != null && !player.manager.CanUseLooseInput() && player.GetTeam() != player.manager.Ball.LastPlayerTouched.GetTeam())
            {
                player.OnNotTeamPossession();
            }
            else
            {
                player.OnLooseInput(false);
            }
        }
        else if (player.manager.Ball.Dribbler != null)
        {
            if (player.manager.Ball.Dribbler.GetTeam() != player.GetTeam())
            {
                player.OnNotTeamPossession();
            }
            else
            {
                player.PlayerRunInput();
            }
        }
        else if(player.PlayerInput.GetButtonDown("push"))
        {
            player.TryToPushHit();
        }
        else
        {
            player.PlayerRunInput();
        }
        // The switch flag is true only during the initial kick.
        player.OnSwitchInput((player.manager.CurrentState is GameManagerState_InitialKick?true:false), false);
    }

    public override void OnPlayerTriggerEnter(Collider other)
    {

    }

    private void FixedUpdate()
    {
        player.Mover.FixedUpdate();
        player.UpdateRunningBar();
    }

    public void DisableHudPointer()
    {
        if (player.PlayerInput.GetId() != -1 && player.PlayerInput.GetId() < outsideIndicators.Length && outsideIndicators[player.PlayerInput.GetId()] != null)
        {
            outsideIndicators[player.PlayerInput.GetId()].unSetPlayer();
        }
    }
}
