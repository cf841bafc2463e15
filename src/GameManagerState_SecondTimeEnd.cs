/*
 * Handles the end of regular time. Enter lifts the pause. On its first call, OnNextState stops
 * play, plays the end video, voice and event, and then picks what follows. In the international
 * cup, the group-stage and second or third matches always end, and other rounds go straight to
 * penalties on a tie. Ranking mode always ends. Other modes show a penalties, rematch or menu
 * prompt on a tie. Any other result ends the match. Later calls only damp the camera.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameManagerState_SecondTimeEnd : GameManagerState_TimeEnd
{
	private bool finalized;

	public GameObject confirmPenaltiesPrefab;

	public controllersManager controllersMan;

	public pauseGame pauseManager;

	public override void Enter(FSMData data = null)
	{
		base.Enter(data);
		pauseManager.ActivatePause(false);
	}

	protected override void Update()
	{
		base.Update();
	}

	protected override void OnNextState()
	{
		if (!finalized)
		{
			ShutDownGO();
			finalized = true;
			game.GetVideoInstance.PlayVideo(6, loop: true);
			EventManager.TriggerEvent("timeend", EventManager.Instance.GetEventData());
			GameSoundManager.Instance.PlayVoiceFx("voiceTimesUp");
			GameSoundManager.Instance.EndedMatch = true;
			// The cup stage is read from countries[0].row[0].
			if (Singleton<matchData>.Instance.gameMode == matchData.GameMode.intCup)
			{
				worldCupData.cupState instancia = Singleton<worldCupData>.Instance.countries[0].row[0].instancia;
				if (instancia == worldCupData.cupState.grupos || instancia == worldCupData.cupState.segundoPartido || instancia == worldCupData.cupState.tercerPartido)
				{
					StartCoroutine(GoToEndGame());
				}
				else if (game.Score[0] == game.Score[1])
				{
					StartCoroutine(GotoPenalties(1f));
				}
				else
				{
					StartCoroutine(GoToEndGame());
				}
			}
			else if (Singleton<matchData>.Instance.gameMode == matchData.GameMode.wRanking)
			{
				StartCoroutine(GoToEndGame());
			}
			else if (game.Score[0] == game.Score[1])
			{
				StartCoroutine(showPenaltiesConfirmation());
			}
			else
			{
				StartCoroutine(GoToEndGame());
			}
		}
		// This runs on every call, so the camera body loses 10% of its velocity each time.
		if ((bool)cameraRB)
		{
			cameraRB.velocity *= 0.9f;
		}
	}

	private void RestAllPlayers()
	{
		for (int i = 0; i < game.players.Length; i++)
		{
			for (int j = 0; j < game.players[i].Length; j++)
			{
				game.players[i][j].Rest();
			}
		}
	}

	/// <summary>
	/// Rests every player and waits two seconds before showing the prompt. Its three callbacks
	/// start penalties, end with a rematch, or end back to the menu.
	/// </summary>
	private IEnumerator showPenaltiesConfirmation()
	{
		RestAllPlayers();
		yield return new WaitForSeconds(2f);
		goToPenaltiesConfirm goToPenaltiesConfirm2 = UnityEngine.Object.Instantiate(confirmPenaltiesPrefab).GetComponent<goToPenaltiesConfirm>();
		goToPenaltiesConfirm2.controlMan = controllersMan;
		goToPenaltiesConfirm2.setCallbacks(delegate
		{
			StartCoroutine(GotoPenalties(0f));
		}, delegate
		{
			StartCoroutine(GoToEndGame(0f, goToRemachDirectly: true));
		}, delegate
		{
			StartCoroutine(GoToEndGame(0f, goToRemachDirectly: false, goToMenuDirectly: true));
		});
		EventManager.TriggerEvent("tie", EventManager.Instance.GetEventData());
		yield return new WaitForSeconds(2f);
		EventManager.TriggerEvent("voiceResults", EventManager.Instance.GetEventData());
	}

	/// <summary>
	/// BoolData asks End for a direct rematch, and BoolData2 asks it to go straight to the menu.
	/// </summary>
	private IEnumerator GoToEndGame(float time = 3f, bool goToRemachDirectly = false, bool goToMenuDirectly = false)
	{
		yield return new WaitForSeconds(time);
		FSMData fSMData = new FSMData(0f);
		fSMData.BoolData = goToRemachDirectly;
		fSMData.BoolData2 = goToMenuDirectly;
		game.SetState<GameManagerState_End>(fSMData);
	}

	private IEnumerator GotoPenalties(float time = 1f)
	{
		yield return new WaitForSeconds(time);
		pauseManager.ActivatePause(true);
		Fade.Instance.StayCounter = 3f;
		Fade.Instance.Speed = 1f;
		Fade.Instance.Activate(delegate
		{
			EventManager.TriggerEvent("penaltyKick", EventManager.Instance.GetEventData());
			// If penalties have already started, calling SetState again would run PenalTopDown's
			// Enter once more and advance lastTeam, so a repeated call is skipped.
			if (!(game.CurrentState is GameManagerState_PenalTopDown) && !(game.CurrentState is GameManagerState_PenaltiesOn))
			{
				game.SetState<GameManagerState_PenalTopDown>();
			}
		}, useDelay: true);
		yield return new WaitForSeconds(2f);
		game.GetVideoInstance.PlayVideo(7, loop: true);
	}

	public override void Leave()
	{
		base.Leave();
	}
}
