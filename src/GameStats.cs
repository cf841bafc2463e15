using System;

/// <summary>
/// The match's plays counted per team, index 0 home and 1 away, for the end screen and the
/// analytics. They are counted from the events the players raise through EventManager, and
/// GameEventManager clears them when a match starts.
/// </summary>
public class GameStats
{
	public int[] Passes = new int[2];
	public int[] Shots = new int[2];
	public int[] Tackles = new int[2];
	public int[] Corners = new int[2];
	public int[] Centers = new int[2];
	public int[] Headers = new int[2];
	public int[] Pushes = new int[2];
	public int[] Penaltys = new int[2];
	public int[] Jumps = new int[2];

	private static GameStats gameStats;

	public static GameStats Instance
	{
		get
		{
			if (gameStats == null)
				gameStats = new GameStats();
			return gameStats;
		}
	}

	/// <summary>
	/// Listens once for the whole game; Reset clears the arrays in place, so the listeners keep
	/// counting into them.
	/// </summary>
	private GameStats()
	{
		Count("pass", Passes);
		Count("shoot", Shots);
		Count("tackle", Tackles);
		Count("center", Centers);
		Count("header", Headers);
		Count("pushTry", Pushes);
		Count("kickPenalty", Penaltys);
		Count("jump", Jumps);
		Count("jumpTry", Jumps);
		// The corner event carries no player; the kicker was made the last to touch the ball.
		EventManager.StartListening("corner", data => Corners[SimpleGameManager.Instance.Ball.LastPlayerTouched.GetTeam()]++);
	}

	public void Reset()
	{
		foreach (int[] stat in new int[][] { Passes, Shots, Tackles, Corners, Centers, Headers, Pushes, Penaltys, Jumps })
		{
			Array.Clear(stat, 0, stat.Length);
		}
	}

	private static void Count(string eventName, int[] stat)
	{
		EventManager.StartListening(eventName, data => stat[data.gamePlayer.GetTeam()]++);
	}
}
