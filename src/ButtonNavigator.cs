/*
 * Moves a highlight through an array of UI buttons with a Rewired player's "Up" and "Down"
 * actions, and clicks the highlighted one on "pass". Awake looks up the player by playerControl
 * and highlights the first button, or makes every button non-interactable if no player is
 * returned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class ButtonNavigator : MonoBehaviour
{
	public Button[] buttons;
	private int currentIndex;
	private Rewired.Player rewiredPlayer;
	public int playerControl;
	
	
	void Awake()
	{
		rewiredPlayer = Rewired.ReInput.players.GetPlayer(playerControl);
		Debug.Log ("players " + Rewired.ReInput.controllers.joystickCount);
		if (rewiredPlayer != null) 
		{
			buttons [currentIndex].OnSelect (null);
		}
		else 
		{
			for (int i = 0; i < buttons.Length; i++) 
			{
				buttons[i].interactable = false;
			}
		}
	}
	
	void Update()
	{
		if (rewiredPlayer.GetButtonDown("pass")) 
		{
			buttons[currentIndex].OnSubmit(null);
			buttons[currentIndex].onClick.Invoke();
		}
		else if (rewiredPlayer.GetButtonDown("Down")) 
		{
			{UpdateButton((currentIndex+1)%buttons.Length);}
		}
		else if (rewiredPlayer.GetButtonDown("Up")) 
		{
			int tempNum = currentIndex-1;
			// Going up from index 0 wraps to the last button, and going down uses modulo, so with
			// 3 buttons Down from index 2 lands on 0.
			if (tempNum == -1){tempNum = buttons.Length-1;}
			{UpdateButton(tempNum);}
		}
	}
	
	void UpdateButton(int newIndex)
	{
		buttons [currentIndex].OnDeselect (null);
		currentIndex = newIndex;
		buttons [currentIndex].OnSelect(null);
	}
}
