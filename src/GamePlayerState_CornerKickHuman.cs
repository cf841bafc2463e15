/*
 * Human corner kick: the taker and ball are held still without gravity, and the team's input is
 * shared with a receiver under lateral control. The camera is framed between taker and receiver.
 * Each frame, HumanUpdate lets L1 pick another receiver and takes shot, lob or pass, firing a lob
 * when timeCounter expires. Every kick needs the ball within maxLooseKickingDistance. Leave hides
 * the kick-distance marker, resets the camera and starts play.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayerState_CornerKickHuman : GamePlayerState{
	bool exit=false;
	bool release=false;
	System.Action OnUpdate;
	float timeCounter; 
	bool idle;
	Vector3 facingDirection;
	Vector3 ballDirection;
	GamePlayer playerPass;
	float buttonDelay=0;
	public override void Enter (FSMData data=null) {
		base.Enter (data);
		if(player==null){
			player=GetComponentInParent<GamePlayer>();
		}
		player.AddToGround();
		player.manager.GameCamera.SetNullZoomUpdate();
		player.manager.freeKickDistance.SetActive(true);
		player.manager.freeKickDistance.transform.position=player.transform.position;
		idle=true;
		player.enableAreaColliders(false);
		player.Rb.velocity = Vector3.zero;
		exit = false;
		release = false;
		timeCounter=player.manager.autoReleaseLongTime;
		player.manager.Ball.SetGravity (false);
		player.Mover.SetRunning (false);

		if(player.manager.IsTeamIA(player.GetTeam())==false){//is human team
			OnUpdate = HumanUpdate;
			// The receiver is the teammate closest to the opposing index-0 player, excluding the
			// taker and the team's own index-0 player.
			playerPass = player.manager.GetClosetPlayerToPoint (player.GetTeam (), player.manager.players [player.OtherTeam] [0].transform.position, player, player.manager.players[player.GetTeam()][0], false, null);
			// An AI-driven taker gets a human input so the receiver can share it.
			if(player.PlayerInput is Input_AI){
				player.PlayerInput = player.manager.GetHumanInput (player.GetTeam (), null);
				player.UpdateControllerIndicator ();
			}
			playerPass.SetPlayerInput (player.PlayerInput);
			FSMData humanControlledData = new FSMData ();
			humanControlledData.BoolData = false;
			playerPass.SetState<GamePlayerState_PlayerControlled_Lateral> (humanControlledData);
			// Pending until Leave or a receiver switch cancels it.
			Invoke ("LateCameraPass",1.5f);
		}
	}
	void LateCameraPass(){
		player.manager.GameCamera.SetTargetGameObject(player.GetDebugShooting().transform);
	}
	public override void Leave ()
	{
		base.Leave ();
		CancelInvoke ();
		player.shootingBarBackground.SetActive(false);
		player.manager.freeKickDistance.SetActive(false);
		GamePlayerState_FreeKick.PlayOn(player.manager);
		player.manager.GameCamera.SetTargetGameObject(player.manager.Ball.transform);
		player.manager.GameCamera.SetNormalZoomUpdate();
	}
	void Update(){
		player.GetDebugShooting().transform.position = Vector3.Lerp(player.transform.position,playerPass.transform.position,player.manager.GameCamera.middlePointZoom);
		player.manager.GameCamera.UpdateZoomOnOutOfCamera(Mathf.Abs(player.transform.position.x-playerPass.transform.position.x),Mathf.Abs(player.transform.position.z-playerPass.transform.position.z));
		player.modelTransform.eulerAngles = facingDirection;
		OnUpdate();
		player.manager.Ball.model.transform.rotation=Quaternion.identity;
	}
	void FixedUpdate(){
		// Pinned in place on every physics step.
		player.Rb.velocity=Vector3.zero;
	}
	void NextBallState(){
		player.manager.Ball.SetGravity (true);
		player.manager.Ball.SetState<BallState_Loose> ();
	}
	void OnChangeButton(){
		// buttonDelay starts at 0 and is decremented after the check, so L1 works from the second
		// frame onward, then at most once per second.
		if (buttonDelay < 0 && player.manager.GameInput [player.PlayerInput.GetId ()].GetButton ("L1")) {
			buttonDelay = 1;
			GamePlayer newPlayer = player.manager.GetClosetPlayerToPoint (player.GetTeam (),
				player.manager.players [player.OtherTeam] [0].transform.position,
				player, playerPass,false, null);
			if (newPlayer != null) {
				newPlayer.SetPlayerInput (player.PlayerInput);
				playerPass.SetAIInput ();
				playerPass.SetState<GamePlayerState_Auto> ();
				playerPass = newPlayer;
				CancelInvoke ();
				newPlayer.SetState<GamePlayerState_PlayerControlled_Lateral> ();

			}
		}
		buttonDelay -= Time.deltaTime;
	}
	void HumanUpdate(){
		Input_Human input =player.manager.GameInput [player.PlayerInput.GetId ()];
		OnChangeButton ();
		player.LookAtPoint (playerPass.transform.position);
		bool powerLoose = true;
		timeCounter -= Time.deltaTime;
		if (input.GetButtonDown ("shot")) {
			// The taker takes back the receiver's input and the receiver turns AI before the
			// strike.
			if((transform.position-SimpleGameManager.Instance.Ball.transform.position).sqrMagnitude<player.maxLooseKickingDistance){
					player.SetPlayerInput(playerPass.PlayerInput);
					playerPass.SetAIInput();
					
					FSMData data = new FSMData ("shot");
					data.BoolData3 = true;
					data.BoolData2 = true;
					data.BoolData = powerLoose;
					player.SetState<GamePlayerState_LooseBallStrike> (data);
			}
		}else if(input.GetButtonDown ("lob")||timeCounter<0){
			if((transform.position-SimpleGameManager.Instance.Ball.transform.position).sqrMagnitude<player.maxLooseKickingDistance){
				player.SetAIInput ();
				FSMData data = new FSMData ("lob");
				data.BoolData3 = true;
				data.BoolData2 = true;
				data.GamePlayerData=playerPass;
				data.BoolData = powerLoose;
				player.SetState<GamePlayerState_LooseCorner> (data);
			}
		}else if(input.GetButtonDown ("pass")){
				player.SetAIInput ();
				FSMData data = new FSMData ("pass");
				data.BoolData3 = true;
				data.BoolData = powerLoose;
				data.GamePlayerData=playerPass;
				if((transform.position-SimpleGameManager.Instance.Ball.transform.position).sqrMagnitude<player.maxLooseKickingDistance){
					player.SetState<GamePlayerState_LoosePassing > (data);
				}
        }
    }
	}
