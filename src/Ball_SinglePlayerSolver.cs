/*
 * Single-player ball solver; grabbing a loose ball does nothing here.
 */
using UnityEngine;

public class Ball_SinglePlayerSolver : MonoBehaviour, IBallSolver
{
    public void OnGrabLooseBall()
    {
    }
}
