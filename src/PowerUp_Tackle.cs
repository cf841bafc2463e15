/*
 * Power-up that enlarges every player except the first by one percent, shows a tackle indicator
 * and logs a start event. Leave resets all players to unit scale and clears their indicators
 * before the base cleanup.
 */
using UnityEngine;

public class PowerUp_Tackle : PowerUp {

    public override void Enter(GamePlayer[] players, System.Collections.Generic.List<PowerUp> powerUps ){
		base.Enter (players, powerUps);
		
		for (int i = 0; i < players.Length; i++) {

			if(i != 0){
				// Scale is set outright to 1.01 on each axis, so calling Enter again does not
				// compound it.
				players[i].transform.localScale = (Vector3.right * 1.01f) + (Vector3.up * 1.01f) + (Vector3.forward * 1.01f);
			}
            players [i].GetComponentInChildren<PlayerControlledIndicator>().AddPowerUp("tackle");
        }

        // Devtodev Custom Event
        var dict = new DevToDev.CustomEventParams();
        dict.AddParam("normalized time", (double)(players[0].manager.GameTime / players[0].manager.totalTime));
        dict.AddParam("type", "tackle");
        DevToDev.Analytics.CustomEvent("PowerUp Started", dict);
    }
	
	public override void Leave(){
		for (int i = 0; i < players.Length; i++) { 
			// Index 0 is reset as well, although Enter left it unscaled.
			players [i].transform.localScale = new Vector3 (1, 1, 1);
            players[i].GetComponentInChildren<PlayerControlledIndicator>().quitPowerUps();
        }
		base.Leave ();
	}
	
	public override void OnUpdate(){
		
		base.OnUpdate ();
	}
}
