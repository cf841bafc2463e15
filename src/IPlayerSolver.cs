/// <summary>
/// Player handler behind GamePlayer.playerSolver: applies pushes and slide tackles, offline
/// (Player_SinglePlayerSolver) or online (Player_Multiplayer*Solver).
/// </summary>
public interface IPlayerSolver
{
	void TryToHit(float hitStr, GamePlayer player, float hitSqrDistance);
	void SlideTackle(GamePlayer player, GamePlayer otherPlayer);
}
