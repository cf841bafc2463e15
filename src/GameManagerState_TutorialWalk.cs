using UnityEngine;
using Rewired;

/// <summary>
/// Game state in charge of handling the first move of the first part of the tutorial (Walk).
/// </summary>
public class GameManagerState_TutorialWalk : GameManagerState
{
	private GamePlayer[][] playersAux;
	private Rewired.Player rewiredPlayer;
	/// <summary>
	/// The main canvas.
	/// </summary>
	public GameObject CanvasUI;

	/// <summary>
	/// Time counter for this state.
	/// </summary>
	private float counter;

	/// <summary>
	/// Legacy on update.
	/// </summary>
	private System.Action onUpdate;

	/// <summary>
	/// Fade in time after the Intro.
	/// </summary>
	public float canvasFadeInTime = 3f;

	/// <summary>
	/// Time that the player have to walk to pass this state.
	/// </summary>
	public float walkCounter = 3f;

	/// <summary>
	/// On enter state implementation.
	/// </summary>
	public override void Enter(FSMData data = null)
	{
		base.Enter(data);
		rewiredPlayer = ReInput.players.GetPlayer(0);
        // Snapshot taken before the extra players are nulled, so Leave can restore every slot.
        playersAux = new GamePlayer[2][] { new GamePlayer[SimpleGameManager.Instance.maxPlayer],  new GamePlayer[SimpleGameManager.Instance.maxPlayer] };

        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < SimpleGameManager.Instance.maxPlayer; j++)
            {
                playersAux[i][j] = SimpleGameManager.Instance.players[i][j];
            }
        }

        EventManager.TriggerEvent("tutorialMove", EventManager.Instance.GetEventData());

        SimpleGameManager.Instance.players[0][2].gameObject.SetActive(false);
        // Only the player at [0][1] stays on the field; the rival and both third-slot players are
        // removed.
        SimpleGameManager.Instance.players[1][1].gameObject.SetActive(false);
        SimpleGameManager.Instance.players[1][2].gameObject.SetActive(false);
        SimpleGameManager.Instance.players[0][2] = null;
        SimpleGameManager.Instance.players[1][1] = null;
        SimpleGameManager.Instance.players[1][2] = null;

        game.Ball.Rb.isKinematic = true;
		// The ball is frozen and parked far below the pitch so it plays no part in the walk step.
		game.Ball.SetPosition(Vector3.up * -10000f);
		game.players[0][1].transform.position = Vector3.zero;
		// The walk timer counts down from walkCounter seconds, 3 by default.
		counter = walkCounter;

		game.players[0][1].SetState<GamePlayerState_PlayerControlled>();
		game.GameCamera.SetTargetGameObject(game.players[0][1].transform);
		onUpdate = Challenge;

		SetText(TutorialManager.instance.ControllerTypeNumber);
	}

	/// <summary>
	/// Sets the sign text.
	/// </summary>
	private void SetText(int controller)
	{
		int spaceSprite = 19;
		// X | A | DUALSHOCK
		if (controller < 2)
		{
			spaceSprite = 18;
		}

		TutorialManager.instance.SetTutorialSign(SmartLocalization.LanguageManager.Instance.GetTextValue("tutorial text 4") + " <sprite=" + spaceSprite + ">");
	}

	/// <summary>
	/// When the controller changes.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	public override void SetControllerType(int controllerNumber)
	{
		if (onUpdate != Done)
		{
			SetText(controllerNumber);
		}
	}

	/// <summary>
	/// On update implementation.
	/// </summary>
	protected override void Update()
	{
		onUpdate();
	}

	/// <summary>
	/// Challenge the tutorial.
	/// </summary>
	void Challenge()
	{
		// Only frames with squared speed above 10, that is speed above about 3.16, count as
		// walking; the timer pauses when the player stands still.
		if (game.players[0][1].Rb.velocity.sqrMagnitude > 10f)
		{
			counter -= Time.deltaTime;
			if (counter < 0f)
			{
				counter = TutorialManager.instance.doneTime;
				onUpdate = Done;
				game.players[0][1].SetState<GamePlayerState_Iddle>();
				TutorialManager.instance.SetTutorialSign(SmartLocalization.LanguageManager.Instance.GetTextValue("great"), true);
			}
		}
	}

	/// <summary>
	///Leave the tutorial.
	/// </summary>
	void Done()
	{
		counter -= Time.deltaTime;

		if (counter < 0f)
		{
			game.SetState<GameManagerState_TutorialTalk>();
		}
	}

	/// <summary>
	/// On leave state implementation.
	/// </summary>
	public override void Leave()
	{
		base.Leave();

		game.Ball.Rb.isKinematic = false;
		CanvasUI.SetActive(true);

        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < SimpleGameManager.Instance.maxPlayer; j++)
            {
                SimpleGameManager.Instance.players[i][j] = playersAux[i][j];
            }
        }

        // Relies on the restore loop above having put the original references back into the slots.
        SimpleGameManager.Instance.players[0][2].gameObject.SetActive(true);
        SimpleGameManager.Instance.players[1][1].gameObject.SetActive(true);
        SimpleGameManager.Instance.players[1][2].gameObject.SetActive(true);
    }
}
