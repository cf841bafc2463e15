/*
 * Applies hits and slide tackles locally in single-player games. A hit launches the struck
 * opponent and can knock the ball loose. A slide tackle knocks the opponent down, can win the
 * ball, and can call a free kick or a penalty through the player's manager.
 */
using UnityEngine;

public class Player_SinglePlayerSolver : MonoBehaviour, IPlayerSolver
{
    public void TryToHit(float hitStr, GamePlayer player, float hitSqrDistance)
    {
        GamePlayer otherPlayer = player.manager.CheckHitCollition((player.GetTeam() + 1) % 2, player.rightHand.position, hitSqrDistance);

        if (otherPlayer != null &&
             !(otherPlayer.CurrentState is GamePlayerState_WaitAnimation) &&
             !(otherPlayer.CurrentState is GamePlayerState_Hit) &&
             !(otherPlayer.CurrentState is GamePlayerState_Dodge))
        {
            if (player.manager.CheckGoalkeeperHit(otherPlayer) )
            {
                FSMData data = new FSMData();
                EventManager.TriggerEvent("pushhit", EventManager.Instance.GetEventData(player));
                data.Vector3Data = player.FacingDirection;
                data.BoolData = true;
                
                // If the struck player held the ball, the ball becomes loose before the hit state
                // starts.
                if (otherPlayer == player.manager.Ball.Dribbler)
                {
                    player.manager.Ball.SetState<BallState_Loose>();
                }

                data.BoolData2 = true;
                otherPlayer.SetState<GamePlayerState_Hit>(data);
                otherPlayer.SetGravity(true);
                // The launch follows the hitter's facing direction plus straight up, scaled by
                // hitStr: facing (1, 0, 0) with hitStr 5 gives a velocity of (5, 5, 0).
                otherPlayer.Rb.velocity = (data.Vector3Data + Vector3.up) * hitStr;
            }
        }
    }

    public void SlideTackle(GamePlayer player, GamePlayer otherPlayer)
    {
        GamePlayerCollider col = otherPlayer.GetComponent<GamePlayerCollider>();
        // isOnArea checks the victim's position and passes true as the side flag when the tackler
        // is not on team 0. Being inside that area turns the foul into a penalty.
        bool isOnArea = player.manager.IsOnArea(otherPlayer.transform.position, player.GetTeam() != 0, false);

        string faulType = "foul";
        if (isOnArea)
        {
            faulType = "penalty";
        }

        if (player.manager.injured)
        {
            otherPlayer.Injured = true;
        }

        // The vibration event fires for every tackle, including one on a teammate, because it
        // comes before the team check.
        EventManager.TriggerEvent("foulvibration", EventManager.Instance.GetEventData(player));
        
        if (otherPlayer.GetTeam() != player.GetTeam())
        {
            bool isOtherPlayerJumping = otherPlayer.CurrentState is GamePlayerState_DodgeAir;
            bool immuneToSlideTackleFouls = player.Iidd > 0 || player.manager.canDodgeGoalKeeper;

            // The tackle is skipped only when the victim is in GamePlayerState_DodgeAir and the
            // tackler is immune, either through Iidd > 0 or through canDodgeGoalKeeper.
            if (!isOtherPlayerJumping || !immuneToSlideTackleFouls) {
                if (player.manager.CheckGoalkeeperHit(otherPlayer))
                {
                    if (otherPlayer.CurrentState is GamePlayerState_Dribbling || otherPlayer.CurrentState is GamePlayerState_TutorialDribbling)
                    {
                        EventManager.TriggerEvent("slideTackle", EventManager.Instance.GetEventData(player));
                        player.manager.Ball.SetState<BallState_Loose>();
                        // The won ball keeps 30% of its speed, and the tackler becomes its last
                        // toucher.
                        player.manager.Ball.Rb.velocity *= 0.3f;
                        player.manager.Ball.LastPlayerTouched = player;
                    }

                    FSMData data = new FSMData();
                    data.Vector3Data = player.FacingDirection;

                    otherPlayer.enableAreaColliders(false);
                    otherPlayer.SetState<GamePlayerState_Hit>(data);
                    // The victim's area colliders are turned off before it enters the hit state,
                    // and it keeps 10% of its speed.
                    otherPlayer.Rb.velocity *= 0.1f;

                    // The team test is always true inside this branch. So a foul is called when
                    // foulEnable is set, or when onlyPenalty holds in the area and either Iidd is
                    // non-zero or goalkeeperPenalty is set.
                    if ((player.GetTeam() != otherPlayer.GetTeam() && player.manager.foulEnable) || (player.manager.onlyPenalty && isOnArea && (player.Iidd != 0 || player.manager.goalkeeperPenalty)))
                    {
                        Debug.Log("freekick " + faulType);

                        if (faulType == "foul")
                        {
                            player.manager.OnFreeKick(otherPlayer.transform.position, otherPlayer.GetTeam());
                        }
                        else
                        {
                            player.manager.OnPenalty(otherPlayer);
                        }

                        EventManager.TriggerEvent(faulType, EventManager.Instance.GetEventData(player));
                    }
                }
            }
        }
    }
}
