/*
 * AI corner kick: FreeKick's setup runs, then a human team is passed on to CornerKickHuman. For an
 * AI team, IAUpdate passes to the nearest teammate one time in five and lobs otherwise.
 */
using UnityEngine;

public class GamePlayerState_CornerKick : GamePlayerState_FreeKick {
	public override void Enter (FSMData data = null)
	{
		base.Enter (data);
		timeCounter=player.manager.autoReleaseLongTime;
		if(player.manager.IsTeamIA(player.GetTeam())==false){
			player.SetState<GamePlayerState_CornerKickHuman>();
		}
	}
	public override void Leave ()
	{
		// Disables this component instead of running base.Leave.
		base.enabled=false;
		// Handing a human team's corner to GamePlayerState_CornerKickHuman is no kick yet: that
		// state tells the other side when it kicks.
		if(player.manager.IsTeamIA(player.GetTeam())){
			PlayOn(player.manager);
		}else{
			player.manager.SetState<GameManagerState_PlayOn>();
		}
	}

	protected override  void IAUpdate ()
	{
		// A 20% chance to pass short; otherwise a lob through LooseCorner to the same nearest
		// teammate.
		if(Random.Range(0f,1f)<0.2f){
			FSMData data=new FSMData("pass");
			data.BoolData3 = true;
			data.GamePlayerData=SimpleGameManager.Instance.GetClosetPlayerToPoint(player.GetTeam(),player.transform.position,player, null, true, null);
			player.SetState<GamePlayerState_LoosePassing> (data);
			Debug.Log("CORNER PASS KICKED");
		}else{
			FSMData data=new FSMData("lob");
			data.BoolData3 = true;
			data.GamePlayerData=SimpleGameManager.Instance.GetClosetPlayerToPoint(player.GetTeam(),player.transform.position,player, null, true, null);
			player.SetState<GamePlayerState_LooseCorner>(data);
			Debug.Log("CORNER KICKED");
		}
	}
}
