/*
 * Post-shot waiting state that stops running and refuses switches. On Enter it chooses an AI or
 * human handler by team, and FixedUpdate calls that handler, so Enter must run first.
 */
using UnityEngine;

public class GamePlayerState_AfterShooting : GamePlayerState_WaitAnimation {
    System.Action onDecision;
    bool directionChosen;
    float direction;

	public float torqueMultiplier = 30f;
	[Range(0f, 1f)]
	public float iaCurviness = 0.5f;
    void Start () {
		
	}

	public override void Enter( FSMData data = null) {
        base.Enter( data );
        player.Mover.SetRunning(false);

        directionChosen = false;
        if ( player.manager.IsTeamIA( player.GetTeam() ) ) {
            onDecision = OnIA;
        }
        else {
            onDecision = OnHuman;
        }

    }

	public override void Leave() {
		base.Leave ();
    }

    private void OnIA () {

    }

    private void OnHuman () {

    }

    public override bool CanBeSwitchTo() {
        return false;
    }

    void FixedUpdate () {
        onDecision();
    }

}
