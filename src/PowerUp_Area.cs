/*
 * Power-up that puts the double-goal indicator on each player of a team, sets areRight from the
 * second player's court side, and logs a start event to analytics. On leaving, it clears every
 * player's indicators before the base cleanup runs.
 */
using UnityEngine;
using System.Collections;

public class PowerUp_Area : PowerUp {

    private Transform areaLeft, areaRight;
    private bool areRight;

    public override IEnumerator Start()
    {
        // Hides the meshes of the two tagged goal areas. If either tag has no object in the scene,
        // FindGameObjectWithTag returns null and the .transform access throws.
        areaLeft = GameObject.FindGameObjectWithTag("DoubleGoalAreaLeft").transform;
        areaRight = GameObject.FindGameObjectWithTag("DoubleGoalAreaRight").transform;
        areaLeft.GetComponent<MeshRenderer>().enabled = false;
        areaRight.GetComponent<MeshRenderer>().enabled = false;
        // Returning the base coroutine keeps the base class's delayed manager lookup running.
        return base.Start();
    }



    public override void Enter(GamePlayer[] players, System.Collections.Generic.List<PowerUp> powerUps ){
		base.Enter (players, powerUps);

        for (int i = 0; i < players.Length; i++)
        {
            players[i].GetComponentInChildren<PlayerControlledIndicator>().AddPowerUp("doubleGoal");

        }

        // Needs at least two players, because only players[1] is read. In either half, court side
        // 1 sets areRight and -1 clears it; any other value leaves it unchanged.
        if(players[1].CourtSide == 1 && !SimpleGameManager.Instance.IsSecondTime() )
             areRight = true;
        else if(players[1].CourtSide == -1 && !SimpleGameManager.Instance.IsSecondTime())
             areRight = false;
        else if (players[1].CourtSide == 1 && SimpleGameManager.Instance.IsSecondTime())
            areRight = true;
        else if (players[1].CourtSide == -1 && SimpleGameManager.Instance.IsSecondTime())
            areRight = false;

        // Devtodev Custom Event
        var dict = new DevToDev.CustomEventParams();
        // Normalized time is game time divided by total time, both read through the first player's
        // manager.
        dict.AddParam("normalized time", (double)(players[0].manager.GameTime / players[0].manager.totalTime));
        dict.AddParam("type", "double goal");
        DevToDev.Analytics.CustomEvent("PowerUp Started", dict);
    }
	
	public override void Leave(){

        for (int i = 0; i < players.Length; i++)
        {
            // Indicators are cleared first; base Leave then removes this entry from the active
            // list and from the HUD.
            players[i].GetComponentInChildren<PlayerControlledIndicator>().quitPowerUps();
        }
        base.Leave ();
    }
	
	public override void OnUpdate(){
        
		base.OnUpdate ();
	}
}
