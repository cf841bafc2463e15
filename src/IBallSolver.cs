/// <summary>
/// Ball handler behind SimpleGameManager.ballSolver: what a player grabbing a loose ball does,
/// offline (Ball_SinglePlayerSolver) or online (Ball_Multiplayer*Solver).
/// </summary>
public interface IBallSolver
{
	void OnGrabLooseBall();
}
