/*
 * Routing state that parks a player and then sends it on to dribbling, human control, a corner
 * role, or attack, defence or goalkeeper play. Enter settles the immediate cases. Otherwise Update
 * holds the idle pose and retries the routing every frame until the game state allows it.
 */
using UnityEngine;

public class GamePlayerState_Auto : GamePlayerState {

    public bool goalkeeper;
    public bool disableGoalKeeper;

    public override void Enter(FSMData data = null) {
        base.Enter(data);
        if ( player == null ) {
            player = GetComponentInParent<GamePlayer>();
        }
        // Only team 0's current dribbler goes straight back to dribbling; everyone else is stopped
        // and routed below.
        if ( player.GetTeam() == 0 && player.manager.Ball.CurrentState is BallState_Dribbling && player.manager.Ball.Dribbler == player ) {
            player.SetState<GamePlayerState_Dribbling>();
        }
        else {
            player.Mover.MoveFunction = () => { return Vector3.zero; };
            player.AnimationDemo.GoIdle();
            player.LookAtBall();

            if ( player.PlayerInput is Input_Human ) {
                player.SetState<GamePlayerState_PlayerControlled>();
                return;
            }

            if ( player.manager.CurrentState is GameManagerState_Corner ) {
                // Players with Iidd above 0 take corner attack when a teammate touched the ball
                // last and corner defence otherwise. Iidd of 0 or below takes the goalkeeper
                // corner role.
                if ( player.Iidd > 0 ) {
                    //Si el √∫ltimo jugador en tocar la bola es de mi mismo equipo y no yo entonces attack si es del equipo contrario entonces defensa. 
                    if ( player.manager.Ball.LastPlayerTouched != null && player.GetTeam() == player.manager.Ball.LastPlayerTouched.GetTeam() ) {
                        player.SetState<GamePlayerState_AutoAttack_Corner>();
                    }
                    else {
                        player.SetState<GamePlayerState_AutoDefense_Corner>();
                    }
                }
                else
                {
                    player.SetState<GamePlayerState_GoalKeeper_Corner>();
                }
                return;
            }
            
            EnableColliders();
                player.Mover.UpdateRunning();
                player.Rb.velocity = Vector3.zero;
                player.AnimationDemo.setRunning(false);

            CheckNextStage();
        }
    }

    void CheckNextStage()
    {
        // Routes only in open play, or during out-of-bounds in multiplayer. A last touch by the
        // team, including the player's own, means attack; no recorded touch means defence. A
        // goalkeeper with disableGoalKeeper set stays in this state.
        if ((player.manager.CurrentState is GameManagerState_PlayOn || (SimpleGameManager.Instance.isMultiplayer && player.manager.CurrentState is GameManagerState_OutOfBounds)))
        {
            if (player.manager.Ball.LastPlayerTouched != null && player.GetTeam() == player.manager.Ball.LastPlayerTouched.GetTeam()) {
                player.SetState<GamePlayerState_AutoAttack>();
            } else if (!goalkeeper) {
                player.SetState<GamePlayerState_AutoDefense>();
            }
            else if (!disableGoalKeeper)
            {
                player.SetState<GamePlayerState_AutoDefenseGoalKeeper>();
            }
        }
    }

    /// <summary>
    /// Re-enables area colliders only once the ball is more than about 3.87 units away (squared
    /// distance 15). Closer than that, it retries every 0.2 s by name.
    /// </summary>
    void EnableColliders () {
    float sqMag = (player.manager.Ball.transform.position - player.transform.position).sqrMagnitude;
        if (sqMag > 15f) {
            player.enableAreaColliders(true);
        }
        else {
            Invoke( "EnableColliders", 0.2f );
        }
    }

    public override void Leave() {
        base.Leave();
    }

    void Update () {
        player.AnimationDemo.Animator.CrossFade("idle", 0f);
        CheckNextStage();
    }

	void FixedUpdate () {
	}
}
