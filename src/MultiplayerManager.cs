/*
 * In multiplayer games, adds a network context and either a host or a guest component to
 * managersParent and starts it; otherwise it destroys its own object. Start picks the role from
 * isHost, and OnGUI offers HOST and GUEST buttons while showButtons is set.
 */
using UnityEngine;

public class MultiplayerManager : MonoBehaviour {
	public GameObject managersParent;
	public bool isHost = false;

	private bool showButtons = true;

	void Start()
	{
		if (!SimpleGameManager.Instance.isMultiplayer) {
			Destroy (this.gameObject);
			return;
		}

		if (isHost)
		{
			OnHostClick ();
		}
		else
		{
			OnGuestClick();
		}
	}

	void OnGUI() {
		if (showButtons) 
		{
			if (GUILayout.Button("HOST")) 
			{
				OnHostClick();
			} 
			else if (GUILayout.Button("GUEST")) 
			{
				OnGuestClick();
			}
		}
	}

	private void OnHostClick() {
		var ctx = managersParent.AddComponent<NetworkTestContext>();
		ctx.manager = managersParent.GetComponentInChildren<SimpleGameManager>();
		
		var host = managersParent.AddComponent<NetworkTestHost>();
		host.enabled = true;
		host.context = ctx;
		// The manager gets its multiplayerApp reference before CallCreateMatch runs.
		ctx.manager.multiplayerApp = host;
		
		// Clearing the flag stops OnGUI from offering a second role.
		showButtons = false;
		host.CallCreateMatch();
	}
	
	private void OnGuestClick() {
		var ctx = managersParent.AddComponent<NetworkTestContext>();
		ctx.manager = managersParent.GetComponentInChildren<SimpleGameManager>();
		
		var guest = managersParent.AddComponent<NetworkTestGuest>();
		guest.enabled = true;
		guest.context = ctx;
		ctx.manager.multiplayerApp = guest;
		
		showButtons = false;
		guest.CallListRooms();
	}
}
