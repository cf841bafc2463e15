/*
 * Reuses the free-kick preparation but hands over to GoalKick. On leaving it turns on both area
 * colliders and the player colliders and calls game.RemovePlayerFromAreas, and GoalKick.Leave
 * later switches those colliders off.
 */
using UnityEngine;

public class GameManagerState_GoalKickPrepare : GameManagerState_PrepareFreeKick
{
    public GameObject areaCollider1;
    public GameObject areaCollider2;

    public override void Enter (FSMData data = null) 
	{
		base.Enter (data);
    }

    protected virtual void RemovePlayersFromAreas()
    {
        areaCollider1.SetActive(true);
        areaCollider2.SetActive(true);
        game.RemovePlayerFromAreas();
        game.EnablePlayersColliders(true);

    }



	protected override void Update()
	{
        base.Update ();


		
		
	}

    protected override void NextState()
    {
        game.SetState<GameManagerState_GoalKick>(null);
    }
	
	public override void Leave ()
	{
		base.Leave ();

        // Runs after base.Leave, as this state ends.
        RemovePlayersFromAreas();

    }
}
