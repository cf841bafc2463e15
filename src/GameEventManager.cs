using UnityEngine;

/// <summary>
/// Enabled by SimpleGameManager when a match starts: the match's stats start again from zero.
/// OnDisable takes no action.
/// </summary>
public class GameEventManager
{
	public void OnEnable ()
    {
		GameStats.Instance.Reset();
	}
	
	public void OnDisable () {
		
	}
}
