/*
 * Starts a two-team match once both formacionesMenu panels p1 and p2 are in pressStart. Any
 * connected controller's Select then fires UIStart and letsgo and loads the offline or online
 * match scene. It uses the same transition check and timeToEnableInput delay as the panels.
 */
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

public class formacionesPlayerSelect : MonoBehaviour
{
    [SerializeField] private controllersManager controllersMan;
    [SerializeField] private formacionesMenu p1;
    [SerializeField] private formacionesMenu p2;
    
    
    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Counts only while this component is enabled, since Update does not run otherwise, and it is
    /// never reset here.
    /// </summary>
    float timerInput;
    public float timeToEnableInput = 0.5f;

    // Update is called once per frame
    void Update()
    {
        for (var i = 0; i < controllersMan.connectedCount; i++)
        {
            if (Singleton<transitionVideoManager>.Instance.playing == false && timerInput > timeToEnableInput)
            {
                var players = ReInput.players.GetPlayer(i);
                // This check is not limited to a player list, so any connected controller can
                // start the match once both panels have committed.
                if (players.GetButtonDown("Select") && p1.actualMenuSection == formacionesMenu.menuSection.pressStart && p2.actualMenuSection == formacionesMenu.menuSection.pressStart)
                {
                    EventManager.TriggerEvent("UIStart", EventManager.Instance.GetEventData(null, 0));
                    if (matchData.Instance.gameMode != matchData.GameMode.Online)
                    {
                        EventManager.TriggerEvent("letsgo", EventManager.Instance.GetEventData(null, 0));
                        Singleton<transitionVideoManager>.Instance.GoToScene("Soccer Ingame");
                    }
                    else
                    {
                        EventManager.TriggerEvent("letsgo", EventManager.Instance.GetEventData(null, 0));
                        Singleton<transitionVideoManager>.Instance.GoToScene("Soccer Ingame Online");
                    }
                }
            }
        }
        timerInput += Time.deltaTime;
    }
}
