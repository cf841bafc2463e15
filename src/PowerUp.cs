/*
 * Base power-up that runs a countdown. Enter sets the timer to duration and keeps the team's
 * players and the team's shared active list. OnUpdate subtracts frame time from the timer, and
 * once the timer drops below zero, Leave removes this entry from that list and from the HUD.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PowerUp : MonoBehaviour {
	
	private float timeCounter;

	public float TimeCounter {
		get { return timeCounter; }
	}

	public float duration = 10;

	protected GamePlayer[] players;
    private List<PowerUp> powerUps;
    private PowerupsManager manager;

    public Texture image;

    public virtual IEnumerator Start()
    {
        // The manager is read after a short delay. Leave calls into it, so a power-up must not end
        // before this has run.
        yield return new WaitForSeconds(0.1f);
        manager = SimpleGameManager.Instance.PowerUpsManager;
    }

    public virtual void Enter(GamePlayer[] players, List<PowerUp> powerUps ) {
		timeCounter = duration;

        this.players = players;
        this.powerUps = powerUps;
	}

	public virtual void Leave()
    {
		powerUps.Remove(this);
		manager.removePowerUpFromUI (this);
	}
	
	public virtual void OnUpdate() {
		timeCounter -= Time.deltaTime;

        if (timeCounter < 0)
        {
            Leave();
        }
	}
}
