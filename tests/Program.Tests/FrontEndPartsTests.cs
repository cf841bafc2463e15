using Rewired;
using UnityEngine;
using Xunit;

/// <summary>
/// The prompt after a drawn match: the pad moves the choice and Select runs the chosen callback.
/// </summary>
public class FrontEndPartsTests : EngineTest
{
	static buttonMenu Button(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent);
		return go.AddComponent<buttonMenu>();
	}

	[Fact]
	public void PenaltiesConfirmRunsTheChosenCallbackOnce()
	{
		controllersManager controls = new GameObject("controls").AddComponent<controllersManager>();
		GameObject prompt = new GameObject("confirmPenalties");
		goToPenaltiesConfirm confirm = prompt.AddComponent<goToPenaltiesConfirm>();
		confirm.buttonPenalties = Button("penalties", prompt.transform);
		confirm.buttonRematch = Button("rematch", prompt.transform);
		confirm.buttonMainMenu = Button("menu", prompt.transform);
		confirm.controlMan = controls;
		string chosen = "";
		confirm.setCallbacks(() => chosen += "penalties", () => chosen += "rematch", () => chosen += "menu");

		// A Select pressed while the prompt appears is ignored.
		ReInput.Press(0, "Select");
		EngineLoop.Step();
		Assert.Equal(button_state.selected, confirm.buttonPenalties.state);
		EngineLoop.RunFor(1f);

		ReInput.Press(0, "UIDown");
		EngineLoop.Step();
		Assert.Equal(button_state.selected, confirm.buttonRematch.state);
		Assert.Equal(button_state.active, confirm.buttonPenalties.state);

		ReInput.Press(0, "Select");
		EngineLoop.Step();
		Assert.Equal("rematch", chosen);
		Assert.True(prompt == null);
	}
}
