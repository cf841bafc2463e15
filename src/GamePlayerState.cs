using UnityEngine;

public class GamePlayerState : State {
	protected GamePlayer player;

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
	/// Sends a "time" event only when the whole second changes and only for non-AI teams.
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
