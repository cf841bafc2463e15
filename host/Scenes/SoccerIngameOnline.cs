// "Soccer Ingame Online": both peers of an online match in one scene, as the project's network test
// scene holds them: "Host" and "Guest", each a whole match (Match(): its game manager, pitch, camera
// and ball with its NetworkInfo) with a MultiplayerManager that adds NetworkTestContext and
// NetworkTestHost or NetworkTestGuest to it. The Host side is built first, so it adds its transport
// host first. Each peer's code sees its own game manager (PeerScope).
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		static partial void SoccerIngameOnline()
		{
			CountryArt();
			MatchContext host = OnlineSide("Host", "Ball", true);
			MatchContext guest = OnlineSide("Guest", "Guest Ball", false);
			// The guest's game manager takes its own ball (SimpleGameManager.Awake finds the first one).
			guest.Managers.AddComponent<PeerScope>().hidden = host.Ball.gameObject;
			Child(guest.Managers, "Peer Scope End").AddComponent<PeerScope>().shown = host.Ball.gameObject;
			guest.Ball.gameObject.AddComponent<PeerScope>().ball = guest.Ball;
			// The guest's IMGUI panel: "Join first found match", and "Shutdown" (key F1).
			guest.Managers.AddComponent<JoinClick>();
			guest.Managers.AddComponent<ShutdownClick>();
		}

		static MatchContext OnlineSide(string name, string ballName, bool isHost)
		{
			GameObject[] before = PeerScope.Roots();
			MatchContext match = Match(false, name, ballName);
			match.Game.isMultiplayer = true;
			// No fouls online: no message hands a free kick or a penalty to the other side.
			match.Game.foulEnable = false;
			match.Game.onlyPenalty = false;
			match.Ball.gameObject.AddComponent<NetworkInfo>();
			MultiplayerManager multiplayer = Child(match.Managers, "MultiplayerManager").AddComponent<MultiplayerManager>();
			multiplayer.managersParent = match.Managers;
			multiplayer.isHost = isHost;
			if (!isHost)
			{
				// The guest's machine has its own matchData, the menus' one as it stands; its pad,
				// here the second player (input lines "press 1 ...", "axis 1 ..."), plays the away team.
				Object.Instantiate(matchData.Instance, match.Managers.transform).playersTeam[1] = matchData.playerTeam.away;
			}
			PeerScope.Add(match.Game, before);
			return match;
		}
	}
}
