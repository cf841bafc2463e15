/*
 * Holds the ball still for a goal kick, announcing it with an event and video 5; on leaving it
 * switches off the two area colliders and the player colliders.
 */
using UnityEngine;

public class GameManagerState_GoalKick : GameManagerState
{

    public GameObject areaCollider1;
    public GameObject areaCollider2;

    public override void Enter (FSMData data = null) 
	{
		base.Enter (data);
		
		EventManager.TriggerEvent ("goalkick", EventManager.Instance.GetEventData(null,1));
		game.GetVideoInstance.PlayVideo (5);

		
		game.Ball.StopBall();
		
  
		
	}

	
	protected override void Update()
	{
		base.Update ();


	}
	
	public override void Leave ()
	{
		base.Leave ();

        // These undo what RemovePlayersFromAreas in GoalKickPrepare switched on.
        areaCollider1.SetActive(false);
        areaCollider2.SetActive(false);
        game.EnablePlayersColliders(false);

    }
}
