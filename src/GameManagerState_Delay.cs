/*
 * Fires the welcome event, then counts time down. Once time drops below zero, it asks Fade to run
 * and calls the ActionData callback taken from data, which must not be null.
 */
using System;
using UnityEngine;

public class GameManagerState_Delay : GameManagerState
{
    public float time = 2f;

    private System.Action OnReady;

    public GameManagerState_Delay()
    {
    }

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        OnReady = data.ActionData;
        EventManager.TriggerEvent("welcome", EventManager.Instance.GetEventData());
    }
    protected override void Update()
    {
        time -= Time.deltaTime;
		if (time < 0f)
		{
			Fade.Instance.Activate(() => 
				{ 
					OnReady();
				}, false);
		}
    }

    public override void Leave()
    {
        base.Leave();
    }
}
