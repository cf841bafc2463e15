// Stands in for a click on the "Shutdown" button of a peer's IMGUI panel (NetworkTestHost.OnGUI and
// NetworkTestGuest.OnGUI, which the engine stand-in does not draw): the key given (an input line
// "key F1") clicks it, and the button does what its OnGUI branch does: Disconnect(),
// DropMatchConnection(), Timeout().
using System.Reflection;
using UnityEngine;

namespace GameHost
{
	public class ShutdownClick : MonoBehaviour
	{
		public KeyCode key = KeyCode.F1;

		void Update()
		{
			MultiplayerApplication peer = GetComponent<MultiplayerApplication>();
			if (peer == null || !Input.GetKeyDown(key))
			{
				return;
			}
			foreach (string step in new[] { "Disconnect", "DropMatchConnection", "Timeout" })
			{
				typeof(MultiplayerApplication).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(peer, null);
			}
		}
	}
}
