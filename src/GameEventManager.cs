using UnityEngine;

/// <summary>
/// Both methods are empty, so instances of this class take no action.
/// </summary>
public class GameEventManager
{
	public void OnEnable ()
    {

	}
	
	public void OnDisable () {
		
	}
}
