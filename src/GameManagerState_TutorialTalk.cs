using UnityEngine;
using UnityEngine.UI;
using Rewired;
using Spine.Unity;

/// <summary>
/// Game state in charge of the talking inside the tutorial.
/// </summary>
public class GameManagerState_TutorialTalk : GameManagerState
{
	private Rewired.Player rewiredPlayer;

	/// <summary>
	/// The intro canvas.
	/// </summary>
	public GameObject IntroUI;

	/// <summary>
	/// The main canvas.
	/// </summary>
	public GameObject CanvasUI;

	/// <summary>
	/// The dialogue text.
	/// </summary>
	public UnityEngine.UI.Text text;

	/// <summary>
	/// The DT's animation set.
	/// </summary>
	public string[] DTAnimations;

	/// <summary>
	/// The setter for the DT's animation set.
	/// </summary>
	public SkeletonGraphic DTGraphic;

	/// <summary>
	/// Legacy on update implementation.
	/// </summary>
	private System.Action onUpdate;

	/// <summary>
	/// Target for the camera.
	/// </summary>
	public Transform transformRef;

	/// <summary>
	/// Fade in time after talking.
	/// </summary>
	public float canvasFadeInTime = 3f;

	/// <summary>
	/// On enter state implementation.
	/// </summary>
	public override void Enter(FSMData data = null)
	{
		base.Enter(data);
		// Player 0 is fetched here; input in this state is read through game.GameInput instead.
		rewiredPlayer = ReInput.players.GetPlayer(0);

		IntroUI.SetActive(true);
		CanvasUI.SetActive(true);

		// The first line is shown once the fade ends, and the main canvas is hidden while the
		// coach speaks.
		Fade.Instance.Activate(() => { text.text = TutorialManager.instance.Advance(); CanvasUI.SetActive(false); TutorialManager.instance.StartTalking(); }, false);
		game.Ball.Rb.isKinematic = true;
		TutorialManager.instance.SetTutorialSign(string.Empty);
		onUpdate = CheckInputNull;

		for (int i = 0; i < 2; i++)
		{
			foreach (GamePlayer gp in SimpleGameManager.Instance.players[i])
			{
				if (gp != null)
				{
					// Every active player is moved far off the pitch so the field is empty while
					// the coach talks.
					gp.transform.position = Vector3.forward * -1000f;
				}
			}
		}

		game.GameCamera.SetTargetGameObject(transformRef);
		// Loops one coach animation picked at random; DTAnimations must not be empty.
		DTGraphic.AnimationState.SetAnimation(0, DTAnimations[Random.Range(0, DTAnimations.Length)], true);
	}

	/// <summary>
	/// First on update implementation to prevent a bug with the input's on press. Wait until the input arrives.
	/// </summary>
	void CheckInputNull()
	{
		// GameInput[0] may be missing on the first frames, so button checks wait until it exists.
		if (game.GameInput[0] != null)
		{
			onUpdate = CheckInput;
		}
	}

	/// <summary>
	/// On update implementation to see inputs given by players in this state.
	/// </summary>
	void CheckInput()
	{
		if (game.GameInput[0].GetButtonDown("Select") || Input.GetKeyDown(KeyCode.Return))
		{
			text.text = TutorialManager.instance.Advance();

			// Advance returns empty when it starts a step or ends the tutorial, and no talk event
			// is sent then.
			if (text.text != string.Empty)
			{
                EventManager.TriggerEvent("tutorialTalk", EventManager.Instance.GetEventData());
            }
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
	/// On leave state implementation.
	/// </summary>
	public override void Leave()
	{
		base.Leave();

		TutorialManager.instance.StopTalking();
		game.Ball.Rb.isKinematic = false;

		EventManager.TriggerEvent("tutorialFinishTalk", EventManager.Instance.GetEventData());

		// The main canvas comes back only after the fade finishes.
		Fade.Instance.Activate(() => { CanvasUI.SetActive(true); }, true);
	}
}
