using UnityEngine;

/// <summary>
/// System Event Types
/// Enumerated constants for System Event Types.
/// Values below defined in range 1000-1999
/// </summary>
public class GameSystemEventCodes : ScriptableObject
{
	public static int MATCH_START = 1000;
	public static int KICK_OFF = 1001;
	public static int GOAL_SCORED = 1002;
	public static int TO_PLAY_ON = 1003;
	public static int THROW_IN = 1004;
}
