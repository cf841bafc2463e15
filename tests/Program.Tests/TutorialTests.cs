using GameHost;
using Rewired;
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
}
