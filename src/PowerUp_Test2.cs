/*
 * Power-up that adds nothing to the base class: it enters, counts down and leaves using only the
 * base behaviour.
 */
using UnityEngine;

public class PowerUp_Test2 : PowerUp {

	public override void Enter(GamePlayer[] players, System.Collections.Generic.List<PowerUp> powerUps ){
		base.Enter (players, powerUps);
	}
	
	public override void Leave(){
		base.Leave ();
	}
	
	public override void OnUpdate(){
		
		base.OnUpdate ();
	}
}
