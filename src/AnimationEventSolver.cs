/*
 * Only in multiplayer, this passes remote state and parameter values to the finite state machine
 * of the player or ball it is attached to. In single player, Start removes the component.
 * SolveGameObjectStateEvent finds the object's NetworkInfo and its GamePlayer or Ball. It then
 * reads the client index from the MultiplayerApplication above that object's manager before
 * forwarding.
 */
using UnityEngine;

public class AnimationEventSolver : NetworkEventSolver {

	public NetworkTestContext CurrentContext;

	public Animator animator;	

	public float animationCounter;

	public void Start () {
		if (!SimpleGameManager.Instance.isMultiplayer){
			Destroy(this);
			return;
		}
		animator = gameObject.GetComponentInChildren<Animator>();
		animationCounter = 0.0f;
	}

	// Use this for initialization
	public void Initialize (NetworkTestContext context)
	{
		CurrentContext = context;
	}
	
	public override void SolveGameObjectStateEvent(ushort state, ushort param){
		FiniteStateMachine<GamePlayerState> humanFSM = null;
		FiniteStateMachine<BallState> ballFSM = null;
		NetworkInfo networkInfo = GetComponent<NetworkInfo>();
		if (networkInfo!=null){
			SimpleGameManager manager;
			GamePlayer player = GetComponent<GamePlayer>();
			if(player!=null) {
				manager = player.manager;
				humanFSM = player.stateMachine;
			}else{
				Ball ball = GetComponent<Ball>();
				if(ball==null){
					Debug.LogWarning("Neither human nor ball found, skipping sendtrhoughnetwork");
					return;
				}else{
					manager = ball.manager;
					ballFSM = ball.stateMachine;
				}
			}
			MultiplayerApplication mpApp = manager.GetComponentInParent<MultiplayerApplication>();
			if(mpApp==null){
				Debug.LogWarning("No multiplayer app found in manager");
				return;
			}
			// Authority indexes are offset by one from client indexes, so client 0 owns an object
			// whose authority index is 1. Only objects owned by another client take the remote
			// state.
			if (networkInfo.GetAuthorityIndex() != mpApp.GetClientIndex()+1){
				if (ballFSM!=null){
					ballFSM.SetRemoteState(state, param);
				}else{
					humanFSM.SetRemoteState(state, param);
				}
			} // else, ignoring, as the authoritative player will register local animations, just transmit
		}

	}

	public override void SolveAnimationEvent(ushort msg){

	}

	public override void SolveStateNumber(ushort msg){

	}
}
