/*
 * Shows a prompt with two outcomes. When any connected Rewired player presses Select, it runs one
 * of two caller-supplied callbacks and then destroys the prompt.
 */
using UnityEngine;


public class endFirstTimeUI : MonoBehaviour {

  public controllersManager controlMan;

  public delegate void endAction();
  public endAction continueAction;
  public endAction endGameAction;

  public buttonMenu buttonContinue;
  public int selected;

  /// <summary>
  /// Either callback may be null; each is checked before it is called.
  /// </summary>
  public void setCallbacks(endAction continueActionParam, endAction endGameActionParam) {
    continueAction = continueActionParam;
    endGameAction = endGameActionParam;
  }

  // Use this for initialization
  void Start () {
    transform.GetChild(0).gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
    selected = 0;
    buttonContinue.select();
	}

  // Update is called once per frame
  void Update () {
    if (controlMan != null)
    {
      // Polls players 0 to connectedCount-1. selected starts at 0 and nothing here changes it, so
      // a press runs continueAction unless selected is set from elsewhere.
      for (int i = 0; i < controlMan.connectedCount; i++)
      {
        Rewired.Player player = Rewired.ReInput.players.GetPlayer(i);
        if(player.GetButtonDown("Select"))
        {
          if (selected==0)
          {
            if (continueAction != null)
            {
              continueAction();
            }
            Destroy(gameObject);
          }
          else if(selected == 1)
          {
            if (endGameAction != null)
            {
              endGameAction();
            }
            Destroy(gameObject);
          }
        }
      }
    }

  }

}
