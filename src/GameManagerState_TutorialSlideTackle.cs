using UnityEngine;

/// <summary>
/// Game state in charge of handling the first move of the second part of the tutorial (Slide Tackle).
/// </summary>
public class GameManagerState_TutorialSlideTackle : GameManagerState
{
	/// <summary>
	/// Snapshot of the manager's player grid taken on Enter, so Leave can put back the slots this
	/// state nulls out.
	/// </summary>
	private GamePlayer[][] playersAux;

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
	/// Moving speed of tutorial IA.
	/// </summary>
	public float iaFrontMoving = 120f;

	/// <summary>
	/// The court limit for out of bounds.
	/// </summary>
	public float courtLimit = -30f;

	/// <summary>
	/// Fade in time after the Intro.
	/// </summary>
	public float canvasFadeInTime = 3f;

	/// <summary>
	/// On enter state implementation.
	/// </summary>
	public override void Enter(FSMData data = null)
	{
		base.Enter(data);

		// The talk state leaves the ball kinematic, so physics must be turned back on before the
		// rival can dribble it.
		game.Ball.Rb.isKinematic = false;
		game.Ball.SetState<BallState_Loose>();

		game.SwitchPlayerTo(game.players[0][1], 0, false, true);
		game.players[0][1].allowWalkSteal = false;

		// Rival and ball start 30 units along +x and the player 10 units along -x, so the player
		// approaches head-on.
		game.players[1][1].transform.position = Vector3.zero + Vector3.right * 30f;
		game.Ball.SetPosition(Vector3.zero + Vector3.right * 30f);
		game.players[0][1].transform.position = Vector3.zero - Vector3.right * 10f;
		counter = 0f;

		game.players[0][1].LookAtPoint(Vector3.zero);
		game.players[0][1].SetState<GamePlayerState_PlayerControlled>();
		game.GameCamera.SetTargetGameObject(game.players[0][1].transform);
		onUpdate = Challenge;

		// The sign is built from the controller type cached by TutorialManager, because no change
		// event fires on entry.
		SetText(TutorialManager.instance.ControllerTypeNumber);

		// Passing through Loose first makes the Dribbling state take the rival as owner from a
		// free ball.
		game.Ball.SetState<BallState_Loose>();
		game.Ball.SetState<BallState_Dribbling>(new FSMData(game.players[1][1]));
		game.players[1][1].SetState<GamePlayerState_TutorialDribbling>();

		game.players[0][1].RefillEnergy();
		game.players[1][1].RefillEnergy();
		game.players[1][1].LoadDificulty(matchData.Difficulty.easy);

		// The copy must be taken before the third-slot players are nulled below, or Leave would
		// restore nulls.
		playersAux = new GamePlayer[2][] { new GamePlayer[SimpleGameManager.Instance.maxPlayer],  new GamePlayer[SimpleGameManager.Instance.maxPlayer] };

		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < SimpleGameManager.Instance.maxPlayer; j++)
			{
				playersAux[i][j] = SimpleGameManager.Instance.players[i][j];
			}
		}

		EventManager.TriggerEvent("tutorialSlideTackle", EventManager.Instance.GetEventData());

		// The objects are deactivated before their slots are nulled, because afterwards the
		// references are gone.
		SimpleGameManager.Instance.players[0][2].gameObject.SetActive(false);
		SimpleGameManager.Instance.players[1][2].gameObject.SetActive(false);
		SimpleGameManager.Instance.players[0][2] = null;
		SimpleGameManager.Instance.players[1][2] = null;
	}

	/// <summary>
	/// Sets the sign text.
	/// </summary>
	private void SetText(int controller)
	{
		// 18 is the button sprite for controller numbers 0 and 1, 19 for the rest; the action
		// sprite is 9 plus the controller number.
		int spaceSprite = 19;
		// X | A | DUALSHOCK
		if (controller < 2)
		{
			spaceSprite = 18;
		}

		TutorialManager.instance.SetTutorialSign(SmartLocalization.LanguageManager.Instance.GetTextValue("tutorial text 13") + "<sprite=" + spaceSprite + ">+<sprite=" + (9 + controller) + ">");
	}

	/// <summary>
	/// When the controller changes.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	public override void SetControllerType(int controllerNumber)
	{
		// Once Done runs, the green "great" sign stays up and a controller change must not
		// overwrite it.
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
		// The rival is held at walking pace every frame, so the tackle can be reached.
		game.players[1][1].Mover.SetRunning(false);

		// The rival dribbles toward -x; passing courtLimit restarts this state behind a fade.
		if (game.players[1][1].transform.position.x < courtLimit)
		{
			game.SetState<GameManagerState_OutOfBounds>();
			Fade.Instance.Activate(() => { game.SetState<GameManagerState_TutorialSlideTackle>(); }, true);
		}
		else if (game.players[0][1].CurrentState is GamePlayerState_Dribbling || (game.Ball.CurrentState is BallState_Loose && game.players[0][1].CurrentState is GamePlayerState_PlayerControlled))
		{
			counter = TutorialManager.instance.doneTime;
			onUpdate = Done;
			game.players[0][1].SetState<GamePlayerState_Iddle>();
			TutorialManager.instance.SetTutorialSign(SmartLocalization.LanguageManager.Instance.GetTextValue("great"), true);
		}
		else if (game.players[0][1].CurrentState is GamePlayerState_TryToHit || game.players[0][1].CurrentState is GamePlayerState_Tackle)
		{
			// Dropping from TryToHit or Tackle straight back to player control lets the player
			// retry right away.
			game.players[0][1].SetState<GamePlayerState_PlayerControlled>();
		}
	}

	/// <summary>
	///Leave the tutorial.
	/// </summary>
	void Done()
	{
		// Counts down from doneTime, the time the green sign stays visible before the dialogue
		// resumes.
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
		game.players[0][1].SetState<GamePlayerState_Iddle>();
		game.players[1][1].SetState<GamePlayerState_Iddle>();
		game.Ball.SetState<BallState_OutOfBounds>();

		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < SimpleGameManager.Instance.maxPlayer; j++)
			{
				// Restores the grid from the snapshot so the third-slot references are back before
				// they are reactivated.
				SimpleGameManager.Instance.players[i][j] = playersAux[i][j];
			}
		}

        SimpleGameManager.Instance.players[0][2].gameObject.SetActive(true);
        SimpleGameManager.Instance.players[1][1].gameObject.SetActive(true);
        SimpleGameManager.Instance.players[1][2].gameObject.SetActive(true);
    }

	/// <summary>
	/// ONly for prevent out from bounds in this state.
	/// </summary>
	public override void OnManagerTriggerEnter(Collider other)
	{
		string collisionLayer = LayerMask.LayerToName(other.gameObject.layer);

		// Any boundary or goal trigger counts as out of bounds here and restarts the step behind a
		// fade.
		if (collisionLayer == "Lateral" || collisionLayer == "GoalLeft" || collisionLayer == "GoalRight" || collisionLayer == "GoalSideLeft" || collisionLayer == "GoalSideRight")
		{
			game.SetState<GameManagerState_OutOfBounds>();
			Fade.Instance.Activate(() => { game.SetState<GameManagerState_TutorialSlideTackle>(); }, true);
		}
	}
}
