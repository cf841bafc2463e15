/*
 * Base for player states that caches the owning GamePlayer from the parent hierarchy and offers
 * overridable hooks for triggers, switch permission and speed power-ups.
 */
using UnityEngine;

public class GamePlayerState : State {
	protected GamePlayer player;

	/// <summary>
	/// Methods for player.SetAnimationMethod: forward/backward is the normal movement (0),
	/// right/left the locking four-way animation (1), forward only the controlled movement (2).
	/// </summary>
	protected const int SetAnimationForwardBackward = 0;
	protected const int SetAnimationRightLeft = 1;
	protected const int SetAnimationForwardOnly = 2;

	//UI
	private int lastTime;

	public virtual void Awake(){
		player = GetComponentInParent<GamePlayer>();
		lastTime = -1;
	}

	void Start () {
		if (player == null){
			player = GetComponentInParent<GamePlayer>();
		}
	}

	public virtual void OnPlayerTriggerEnter(Collider other){

	}
	public virtual bool CanBeSwitchTo(){
        return true;
	}

	public virtual void OnPowerUpSpeed(bool active){
		
	}

	/// <summary>
	/// Fires only when the whole-second value changes and only for a human team. Because lastTime
	/// starts at -1, the first non-negative time always fires; after that, 3.9 and 3.2 both floor
	/// to 3 and fire once.
	/// </summary>
	protected void CheckTimerUI(float currentTime){
		int newTime = Mathf.FloorToInt(currentTime);
		
		if (lastTime != newTime){
			lastTime = newTime;
			
			if (! player.manager.IsTeamIA(player.GetTeam())){

				EventManager.TriggerEvent("time", EventManager.Instance.GetEventData(player, lastTime));

			} 
		}
	}

 
}
