/*
 * On the multiplayer side with authority, hits and slide tackles are not applied locally but
 * broadcast to connected clients: a hit goes out as PUSH with the hit player's cube id, and a
 * tackle goes out as SLIDE_TACKLE with both ids.
 */
using UnityEngine;

public class Player_MultiplayerWithAuthoritySolver : MonoBehaviour, IPlayerSolver
{
    public void TryToHit(float hitStr, GamePlayer player, float hitSqrDistance)
    {
        print("Player_MultiplayerWithAuthoritySolver TryToHit");

        // Searches team (team + 1) % 2 for a player within hitSqrDistance of the right hand;
        // players waiting on an animation, already hit or dodging are ignored.
        GamePlayer otherPlayer = player.manager.CheckHitCollition((player.GetTeam() + 1) % 2, player.rightHand.position, hitSqrDistance);

        if (otherPlayer != null &&
             !(otherPlayer.CurrentState is GamePlayerState_WaitAnimation) &&
             !(otherPlayer.CurrentState is GamePlayerState_Hit) &&
             !(otherPlayer.CurrentState is GamePlayerState_Dodge))
        {
            if (player.manager.CheckGoalkeeperHit(otherPlayer))
            {
                SimpleGameManager.Instance.multiplayerApp.BroadCastMessageToConnectedClients(SystemEventCodes.PUSH, otherPlayer.networkInfo.GetCubeId());
            }
        }
    }

    public void SlideTackle(GamePlayer player, GamePlayer otherPlayer)
    {
        print("Player_MultiplayerWithAuthoritySolver SlideTackle");

        int[] tacklerAndTackledIds = new int[2]; // We send two ids: the tackler and the tackled
        tacklerAndTackledIds[0] = player.networkInfo.GetCubeId();
        tacklerAndTackledIds[1] = otherPlayer.networkInfo.GetCubeId();

        // Only a tackle by a non-dummy player on a dummy player is sent; any other pairing is only
        // logged.
        if (!player.IsDummy && otherPlayer.IsDummy)
        {
            print("SEND: " + tacklerAndTackledIds[0] + " - " + tacklerAndTackledIds[1]);
            SimpleGameManager.Instance.multiplayerApp.BroadCastMessageToConnectedClients(SystemEventCodes.SLIDE_TACKLE, tacklerAndTackledIds);
        }
    }

    public void OnSlideTackleReceived()
    {
    }
}
