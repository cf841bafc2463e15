/*
 * Registers itself as the static instance in Awake, creates an empty player list and initializes
 * both state-parse helpers, then every frame writes the ball's state and the game manager's state
 * into a debug label.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.UI;

public class NetworkSync : MonoBehaviour 
{
	public static NetworkSync instance;

	public List<GamePlayer> gamePlayers;
	public GamePlayer lastPlayerTouched;

	public GamePlayerStatesParse gamePlayerStatesParse;
	public GamePlayerAnimationStatesParse gamePlayerAnimationStatesParse;

	public Text debug_txt;
	public bool debugStates = true;
	// ------------------------------------------------------------------
	private void Awake()
	{ instance = this;

		gamePlayers = new List<GamePlayer>();

		gamePlayerStatesParse = new GamePlayerStatesParse();
		gamePlayerStatesParse.Init();
		gamePlayerAnimationStatesParse = new GamePlayerAnimationStatesParse();
		gamePlayerAnimationStatesParse.Init();
    }
	// ------------------------------------------------------------------
	private void Update()
	{
		SetDebugText();
	}
	// ------------------------------------------------------------------
	public void SetDebugText()
	{
		// The check on the ball's networkInfo leaves the label unchanged until the ball has
		// network info; a missing or inactive label is skipped too.
		if(debugStates && SimpleGameManager.Instance.Ball.networkInfo != null && debug_txt != null && debug_txt.IsActive())
		{
			debug_txt.text = "BALL STATE: "+SimpleGameManager.Instance.Ball.CurrentState+"\n" +
				"GameState: " + SimpleGameManager.Instance.CurrentState;
		}
	}
}
