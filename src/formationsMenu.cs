/*
 * Start puts player slot 0 on the home team, initializes the formations menu, and starts a
 * coroutine that triggers the "formations" event after one second.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class formationsMenu : MonoBehaviour
{
    public formacionesMenu formations;

    void Start()
    {
        Singleton<matchData>.Instance.playersTeam[0] = matchData.playerTeam.home;

        StartCoroutine(WaitAndPlayIntroSound());
        formations.Initialize();
    }
    void Update()
    {

    }

    IEnumerator WaitAndPlayIntroSound()
    {
        // WaitForSeconds uses scaled time, so with Time.timeScale at zero the event never fires.
        yield return new WaitForSeconds(1.0f);
        EventManager.TriggerEvent("formations", EventManager.Instance.GetEventData());
    }
}
