/*
 * On a multiplayer client without authority, hits and slide tackles are only logged; nothing is
 * applied locally or broadcast.
 */
using UnityEngine;

/// <summary>
/// Multiplayer non authority solver.
/// </summary>
public class Player_MultiplayerNonAuthoritySolver : MonoBehaviour, IPlayerSolver
{
    public void TryToHit(float hitStr, GamePlayer player, float hitSqrDistance)
    {
        print("Player_MultiplayerNonAuthoritySolver TryToHit");
    }

    public void SlideTackle(GamePlayer player, GamePlayer otherPlayer)
    {
        print("Player_MultiplayerNonAuthoritySolver SlideTackle");
    }
}
