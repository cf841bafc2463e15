/*
 * Power-up that only shows an indicator on every player of the team and logs a start event. Leave
 * clears the indicators before the base class removes the entry from the active list and from the
 * HUD.
 */
using UnityEngine;

public class PowerUp_SuperShoot : PowerUp {
	public override void Enter(GamePlayer[] players, System.Collections.Generic.List<PowerUp> powerUps ){
		base.Enter (players, powerUps);
		
		for (int i = 0; i < players.Length; i++) {
		
            
            // The indicator key passed here is "powerBar", the same key PowerUp_PowerBar passes.
            players [i].GetComponentInChildren<PlayerControlledIndicator>().AddPowerUp("powerBar");
		}

        // Devtodev Custom Event
        var dict = new DevToDev.CustomEventParams();
        dict.AddParam("normalized time", (double)(players[0].manager.GameTime / players[0].manager.totalTime));
        dict.AddParam("type", "super shoot");
        DevToDev.Analytics.CustomEvent("PowerUp Started", dict);

    }
	
	public override void Leave(){
		for (int i = 0; i < players.Length; i++) {

            players[i].GetComponentInChildren<PlayerControlledIndicator>().quitPowerUps();
        }
		base.Leave ();
	}
	
	public override void OnUpdate(){
		
		base.OnUpdate ();
	}
}
