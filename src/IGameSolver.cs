using System;
using UnityEngine;

/// <summary>
/// Match rules handler behind SimpleGameManager.gameSolver: decides restarts, goals, replays and
/// the half ends, offline (Game_SinglePlayerSolver) or online (Game_Multiplayer*Solver).
/// </summary>
public interface IGameSolver
{
	void OnSideGoal(bool right);
	void OnCornerKick(bool right);
	void OnGoal(bool right);
	void StartReplay(Action action);
	void FirstTimeEnd();
	void SecondTimeEnd();
	void BallShoot(Vector3 velocity, Vector3 position, Vector3 currentGravityShoot);
	void Lateral(Vector3 otherPlayerPosition);
}
