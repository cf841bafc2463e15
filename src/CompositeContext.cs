/*
 * A debug panel that keeps a host and a guest NetworkTestContext in the same test mode. Awake
 * pulls each context from the Host and Guest components on the two assigned objects. OnGUI draws
 * one row of buttons, and pressing one sets both Mode fields together. The host's current mode is
 * marked with a trailing asterisk.
 */
using UnityEngine;
using Network;

public class CompositeContext : MonoBehaviour
{
    public GameObject hostContext;
    public GameObject guestContext;

    protected NetworkTestContext host;
    protected NetworkTestContext guest;

    void OnGUI()
	{
		// Draws nothing until Awake has resolved both contexts.
		if (guest==null || host==null) {
			return;
		}
		GUILayout.BeginHorizontal();
		if (GUILayout.Button(host.Mode== NetworkTestContext.ContextMode.Passer? "Passer*" : "Passer")) {
			guest.Mode = host.Mode = NetworkTestContext.ContextMode.Passer;
		}
		if (GUILayout.Button(host.Mode== NetworkTestContext.ContextMode.Spinner? "Spinner*" : "Spinner")) {
			guest.Mode = host.Mode = NetworkTestContext.ContextMode.Spinner;
		}
		if (GUILayout.Button(host.Mode== NetworkTestContext.ContextMode.Corner? "Corner*" : "Corner")) {
			guest.Mode = host.Mode = NetworkTestContext.ContextMode.Corner;
		}
		if (GUILayout.Button(host.Mode == NetworkTestContext.ContextMode.Goal? "Goal*" : "Goal")) {
			guest.Mode = host.Mode = NetworkTestContext.ContextMode.Goal;
		}
		if (GUILayout.Button(host.Mode== NetworkTestContext.ContextMode.LongPass? "LongPass*" : "LongPass")) {
			guest.Mode = host.Mode = NetworkTestContext.ContextMode.LongPass;
		}
		if (GUILayout.Button(host.Mode == NetworkTestContext.ContextMode.ShortPass ? "ShortPass*" : "ShortPass")) {
			guest.Mode = host.Mode = NetworkTestContext.ContextMode.ShortPass;
		}
		if (GUILayout.Button(host.Mode == NetworkTestContext.ContextMode.Steal? "Steal*" : "Steal")) {
			guest.Mode = host.Mode = NetworkTestContext.ContextMode.Steal;
		}
		GUILayout.EndHorizontal();
	}


	void Awake(){
		// The cast goes through object so that the declared type of context need not convert
		// directly to NetworkTestContext.
		host = (NetworkTestContext)(object)hostContext.GetComponent<Host>().context;
		guest = (NetworkTestContext)(object)guestContext.GetComponent<Guest>().context;
	}
}
