using System;
using UnityEngine;

/// <summary>
/// Prompt after a drawn match: penalties, rematch or menu. Any connected controller moves the
/// choice and the first Select runs its callback and destroys this object, as in endGameUI.
/// </summary>
public class goToPenaltiesConfirm : MonoBehaviour
{
	public controllersManager controlMan;

	public buttonMenu buttonPenalties;
	public buttonMenu buttonRematch;
	public buttonMenu buttonMainMenu;

	/// <summary>
	/// 0 penalties, 1 rematch, 2 menu.
	/// </summary>
	public int selected;

	private float inputDelayCounter = 0f;
	public float inputDelay = 0.7f;

	private Action penaltiesAction;
	private Action rematchAction;
	private Action menuAction;

	public void setCallbacks(Action penalties, Action rematch, Action menu)
	{
		penaltiesAction = penalties;
		rematchAction = rematch;
		menuAction = menu;
	}

	void Start()
	{
		// Input is ignored for inputDelay seconds so a press from the match does not pick an
		// option right away.
		inputDelayCounter = 0;
		selected = 0;
		showSelected();
	}

	void Update()
	{
		if (inputDelayCounter < inputDelay)
		{
			inputDelayCounter += Time.deltaTime;
			return;
		}
		if (controlMan != null && !controlMan.showingApplet)
		{
			for (int i = 0; i < controlMan.connectedCount; i++)
			{
				Rewired.Player player = Rewired.ReInput.players.GetPlayer(i);

				if (player.GetButtonDown("UILeft") || player.GetButtonDown("UIUp"))
				{
					if (selected > 0)
					{
						EventManager.TriggerEvent("UIPrevious", EventManager.Instance.GetEventData());
						selected--;
						showSelected();
					}
				}
				else if (player.GetButtonDown("UIRight") || player.GetButtonDown("UIDown"))
				{
					if (selected < 2)
					{
						EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData());
						selected++;
						showSelected();
					}
				}
				else if (player.GetButtonDown("Select"))
				{
					EventManager.TriggerEvent("UISelect", EventManager.Instance.GetEventData());
					Action action = selected == 0 ? penaltiesAction : (selected == 1 ? rematchAction : menuAction);
					if (action != null)
					{
						action();
					}
					// Destroy takes effect at frame end; returning keeps a second pad from
					// choosing again in this frame.
					Destroy(gameObject);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Shows the chosen button as selected and the other two as active.
	/// </summary>
	private void showSelected()
	{
		buttonMenu[] buttons = { buttonPenalties, buttonRematch, buttonMainMenu };
		for (int i = 0; i < buttons.Length; i++)
		{
			if (i == selected)
			{
				buttons[i].select();
			}
			else
			{
				buttons[i].active();
			}
		}
	}
}
