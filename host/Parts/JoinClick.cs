// Stands in for the click on the guest's IMGUI panel button "Join first found match"
// (NetworkTestGuest.OnGUI), once the guest is on the scene.
using UnityEngine;

namespace GameHost
{
	public class JoinClick : MonoBehaviour
	{
		void Update()
		{
			NetworkTestGuest guest = GetComponent<NetworkTestGuest>();
			if (guest != null)
			{
				guest.JoinFirstMatch();
				enabled = false;
			}
		}
	}
}
