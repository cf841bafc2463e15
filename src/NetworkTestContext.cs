using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

using UnityEngine.Networking.Match;


/// <summary>
/// This class contains the most basic options (spawning players positions and controllers) for the multiplayer
/// functionality.It should be important to clarify some concepts:
/// -A cube is one of the players in the game, so this is basically a 3D online multiplayer game that deals with
/// physics (players can bump into each other).
/// -Nevertheless, while this project deals with players, cubes or clients, because it is based on a template for
/// testing purposes rather than for production purposes, we will not probe deeper into semantics.
/// -In this contect, "Host" and "Server" are the same thing: basically a service that gets the "Clients" connected.
/// -The server is also a "Guest" in the way that it also is a player. We will refer to him as local player and to
/// the clients and remote players.
/// -In the networking solution rolled for this test, the server is the one that holds the ball and, by default, the 
/// authority over it.
/// -Also by default,  the local player has authority over himself.
/// -Authority means the ability to influence the state of an object, like moving or animating one game object. Only one instance
/// at the time can have autority over one game object.
/// </summary>
public class NetworkTestContext : MultiplayerContext
{
	public static Vector3 StartingPosition1;
	public static Vector3 StartingPosition2;
	public static Vector3 StartingPositionBall;

	public enum ContextMode
	{
		Passer=0, Spinner=1, ShortPass=2, LongPass=3, Goal=4, Corner=5, Steal=6
	}
	public ContextMode Mode;

	protected GameObject GoalNet;
	protected Vector3 GoalPosition;
	protected Vector3 KickerPosition;

    public GameObject playerPrefab;
    public GameObject goaliePrefab;
    public GameObject ballPrefab;
    public GameObject planePrefab;

    public bool WakesNextPlayerOnInput = false;

	public SimpleGameManager manager;

    public GameObject container1;
    public GameObject container2;

	//---------------------------------------------------------------

	public override void SetInitialValues(MultiplayerContextConfiguration configuration)
    { base.SetInitialValues(configuration);

        StartingPosition1 = new Vector3(6f, 0, -2f);
		StartingPosition2 = new Vector3(1f, 0, -4f);

		StartingPositionBall = new Vector3 (3.5f, 1, -3f);

        Mode = ContextMode.Passer;
        GoalPosition = new Vector3(3.5f, 1, 3f);
        KickerPosition = new Vector3(3.5f, 1, -7f);
    }

    public void WakeNextPlayer()
    {
    }
    // ------------------------------------------------------------------------
    // ------------------------------------------------------------------------
    // ------------------------------------------------------------------------
    private void OnEnable()
	{
		EventManager.StartListening("changeteamside", OnChangeTeamSide);
	}
	// ------------------------------------------------------------------------
	private void OnDisable()
	{
		EventManager.StopListening("changeteamside", OnChangeTeamSide);
	}
	// ------------------------------------------------------------------------
	private void OnChangeTeamSide(EventData eventData)
	{
		// The last slot always holds the ball, because CreatePlayers fills index NumCubes-1 with
		// the manager's ball.
		int o = configuration.NumCubes-1;
		int n = eventData.intData;

		NetworkInfo netInfo = players[o].GetComponent<NetworkInfo>();

		print("OnChangeTeamSide " + netInfo.GetHoldClientIndex() +" obj: " + netInfo.gameObject.name);
	}
	// ------------------------------------------------------------------------
	// ------------------------------------------------------------------------
	// ------------------------------------------------------------------------
	protected override void CreatePlayers()
    {
        bool[] TempPlayers = new bool[configuration.NumCubes];
		GameObject localParent = null;
		int formationType = 0;

        // Slots 0-6 are team 0 and slots from 7 up are team 1. xnum is the index within the team,
        // e.g. cubeIndex 9 gives team 1, xnum 2.
        for (int cubeIndex = 0; cubeIndex < configuration.NumCubes; ++cubeIndex)
        {
            TempPlayers[cubeIndex] = (players[cubeIndex] != null);

			int team = 0;
			if(cubeIndex > 6) {
				team = 1;
			}

			int xnum = cubeIndex;
			if(cubeIndex > 6) {
				xnum = cubeIndex - 7;
            }


            // Only empty slots are filled, so objects already in a slot are kept.
            if (!players[cubeIndex])
			{

				// Every slot but the last gets a new player; the last reuses the manager's
				// existing ball instead of creating one.
				if(cubeIndex < configuration.NumCubes-1)
				{
					// crea jugadores segun team y posicion
					Debug.Log("creating:"+team+" "+xnum);
					GamePlayer g = manager.CreateNewPlayer(team,xnum,this,null);

					if(g.IsDummy)
						g.SetDummyState<GamePlayerNetworkState_Direct>(null);
					else
						g.SetState<GamePlayerState_Auto>(null);

                    g.HideTeamColor();
                    players[cubeIndex] = g.gameObject;
				}
				else
				{
					players[cubeIndex] = manager.Ball.gameObject;
				}


				players[cubeIndex].layer = gameObject.layer;
				players[cubeIndex].GetComponent<Rigidbody>().maxDepenetrationVelocity = configuration.PushOutVelocity;

                NetworkInfo networkInfo = players[cubeIndex].GetComponent<NetworkInfo>();
                networkInfo.touching.layer = GetTouchingLayer();
                networkInfo.Initialize(this, cubeIndex, 0);

				if(players[cubeIndex] == manager.Ball.gameObject)
				{
					manager.Ball.networkInfo = networkInfo;

					// Only client index 0 takes authority over the ball. Every other client leaves
					// it to that client.
					if(GetClientIndex() == 0) {
						TakeAuthorityOverObject(networkInfo);
					}
				}
			}
		}

		// This pass stops before the last slot, so the ball gets no formation position.
		for (int cubeIndex = 0; cubeIndex < configuration.NumCubes-1; ++cubeIndex)
		{
            if(players[cubeIndex] == null)
                continue;


            int team = 0;
			if(cubeIndex > 6) {
				team = 1;
			}

			int xnum = cubeIndex;
			if(cubeIndex > 6) {
				xnum = cubeIndex - 7;
			}
			// One formation object is loaded at the first present player of each team and shared
			// by that team's players. A team whose controls are IA always uses GuestFormation.
			if(localParent == null) {
				formationType = configuration.HostFormation;
				if(team == 1) {
					formationType = configuration.GuestFormation;
				}
				if(manager.IsTeamIA(team))
				{
					Debug.Log ("formation random " + manager.GameInput);
					formationType = configuration.GuestFormation;
				}

				// Loads a Resources prefab by number, e.g. formationType 2 loads
				// "Formation/formation2". It needs at least xnum+1 children.
				localParent = (GameObject)GameObject.Instantiate(Resources.Load("Formation/formation"+formationType),transform);
				Debug.Log("CLIENT IDX:"+clientIndex+" FORMATION:"+ formationType +" TEAM:" + team);
			}

			// teamsign is 1 for team 0 and -1 for team 1, and is passed with the formation slot.
			int teamsign = 1;
			if(team == 1)
			{
				teamsign = -1;
			}

			players[cubeIndex].GetComponent<GamePlayer>().SetInitialPosition(localParent.transform.GetChild(xnum).transform, teamsign, 0);

			// Slots 6 and 14 are the last of each team. Destroying the formation here makes the
			// next team load its own.
			if(cubeIndex==6 || cubeIndex==14) {
				Destroy(localParent);
				localParent = null;
			}
		}

		// This must run after the first loop, because ball authority is only taken there.
		if(SimpleGameManager.Instance.Ball.HasAuthorityOverBall())
		{
			print("new MultiplayerWithAuthoritySolver");
			SimpleGameManager.Instance.SetSolver(true);
		} else
		{
			print("new MultiplayerNonAuthoritySolver");
			SimpleGameManager.Instance.SetSolver(false);
		}

		// corrige la vista de la pantalla basados en si es 1er o 2do guest
		if(name == "Guest" && FindObjectOfType<NetworkTestHost>() == null ) {
			// A guest with no host in the scene swaps sides, so index 0 becomes away and index 1
			// home.
			Singleton<matchData>.Instance.playersTeam[0] = matchData.playerTeam.away;
			Singleton<matchData>.Instance.playersTeam[1] = matchData.playerTeam.home;
		}
		// Controls and the referee are assigned only after every player is placed and the solver
		// is set.
		manager.AssignAllControls();
		manager.CreateReferee(this);


		Debug.Log("CONTROLES: " + manager.IsTeamIA(0) + manager.IsTeamIA(1));
		
    }

    /// <summary>
    /// This also destroys the last slot, which holds the manager's ball object.
    /// </summary>
    protected override void DestroyPlayers()
    {
        for (int cubeIndex = 0; cubeIndex < configuration.NumCubes; ++cubeIndex)
        {
            if (players[cubeIndex])
            {
                Destroy(players[cubeIndex]);
                players[cubeIndex] = null;
            }
        }
    }

    protected override void InitializeCubePositionData()
    {
    }
}
