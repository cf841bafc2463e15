using System.Collections.Generic;
using GameHost;
using Rewired;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The tutorial ("Soccer Tutorial"): the coach's lines advance with Select, a "-" entry starts its
/// lesson, and the lesson ends when its input is done, back to the coach's next line.
/// </summary>
public class TutorialTests : GameTest
{
	[Fact]
	public void CoachLinesAdvanceWithSelectAndTheWalkLessonEndsWhenThePlayerWalks()
	{
		Start("Soccer Tutorial");
		GameManagerState_TutorialTalk talk = SimpleGameManager.Instance.GetComponentInChildren<GameManagerState_TutorialTalk>();
		Input("wait 1");
		Assert.IsType<GameManagerState_TutorialTalk>(SimpleGameManager.Instance.CurrentState);
		Assert.Equal(Scenes.TutorialLines[0], talk.text.text);

		Input("press Select");
		Assert.Equal(Scenes.TutorialLines[1], talk.text.text);
		Input("press Select", "press Select");
		Assert.IsType<GameManagerState_TutorialWalk>(SimpleGameManager.Instance.CurrentState);

		// Standing still does not count; three seconds of walking do ("Move Horizontal" has a
		// space, which the host's axis line cannot carry).
		Input("wait 1");
		Assert.IsType<GameManagerState_TutorialWalk>(SimpleGameManager.Instance.CurrentState);
		ReInput.SetAxis(0, "Move Horizontal", 1f);
		Input("wait 3");
		ReInput.SetAxis(0, "Move Horizontal", 0f);
		Assert.Equal("great", TutorialManager.instance.signText.text);

		Input("wait 2");
		Assert.IsType<GameManagerState_TutorialTalk>(SimpleGameManager.Instance.CurrentState);
		Assert.Equal(Scenes.TutorialLines[4], talk.text.text);
	}

	[Fact]
	public void TheShotAtGoalEndsTheLastLessonAndTheCoachsLastLineEndsTheTutorial()
	{
		Start("Soccer Tutorial");
		// The coach's list from the line before the goal lesson on.
		TutorialManager.instance.text.RemoveRange(0, TutorialManager.instance.text.IndexOf("-goal") - 1);
		Input("wait 1", "press Select");
		Assert.IsType<GameManagerState_TutorialGoal>(SimpleGameManager.Instance.CurrentState);

		// The kicker waits a second over the ball; the shot must reach the goal loose.
		Input("wait 1.1", "hold shot", "wait 0.4", "release shot", "wait 1.5");
		Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("Tutorial Complete"), TutorialManager.instance.signText.text);
		Input("wait 2");
		GameManagerState_TutorialTalk talk = SimpleGameManager.Instance.GetComponentInChildren<GameManagerState_TutorialTalk>();
		Assert.IsType<GameManagerState_TutorialTalk>(SimpleGameManager.Instance.CurrentState);
		Assert.Equal(Scenes.TutorialLines[Scenes.TutorialLines.Length - 1], talk.text.text);

		Input("press Select");
		for (int i = 0; i < 10 && !scenes.Contains("Main Menu"); i++)
		{
			Input("wait 0.5");
		}
		Assert.Contains("Main Menu", scenes);
	}
}
