// Stands in for the two game instances of an online match. On two machines each peer's code sees its
// own singletons (SimpleGameManager.Instance, NetworkSync.instance, Fade.Instance, replayManager.Instance,
// IAManager.Instance, GameSoundManager.Instance, matchData.Instance); with both peers in one process, before
// each message a behaviour runs (Update, a trigger, a coroutine step...) those already set are set to the parts
// of the peer the behaviour belongs to: the root objects that peer's builder made, or for cubes made later,
// the peer whose context their NetworkInfo joined. Objects of neither peer leave them as they are. The
// two peers' colliders never touch each other (on two machines they are in two worlds).
// The component hides an object while the rest of its peer wakes (on the peer's root, it wakes first)
// and shows it again (on the peer's last child), so that the peer's game manager finds its own ball.
// On a peer's ball, after Ball.Awake took the scene's first game manager and IAManager (the host's),
// it gives the ball its peer's.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace GameHost
{
	public class PeerScope : MonoBehaviour
	{
		public GameObject hidden;
		public GameObject shown;
		public Ball ball;

		const BindingFlags Static = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly FieldInfo[] singletons =
		{
			typeof(SimpleGameManager).GetField("instance", Static), typeof(NetworkSync).GetField("instance", Static),
			typeof(Fade).GetField("instance", Static), typeof(replayManager).GetField("instance", Static),
			typeof(IAManager).GetField("Instance", Static), typeof(GameSoundManager).GetField("instance", Static),
			typeof(Singleton<matchData>).GetField("instance", Static),
		};
		static readonly Dictionary<GameObject, SimpleGameManager> peers = new Dictionary<GameObject, SimpleGameManager>();
		static readonly Dictionary<SimpleGameManager, Component[]> parts = new Dictionary<SimpleGameManager, Component[]>();

		void Awake()
		{
			if (hidden != null)
			{
				hidden.SetActive(false);
			}
			if (shown != null)
			{
				shown.SetActive(true);
			}
			if (ball != null)
			{
				ball.manager = peers[ball.gameObject];
				ball.iaMan = ball.manager.transform.root.GetComponentInChildren<IAManager>();
			}
		}

		/// <summary>
		/// The root objects of the scene so far, to tell which ones a peer's builder adds.
		/// </summary>
		public static GameObject[] Roots()
		{
			return Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject).ToArray();
		}

		/// <summary>
		/// The roots made since before belong to the peer of this game manager.
		/// </summary>
		public static void Add(SimpleGameManager game, GameObject[] before)
		{
			if (peers.Count == 0 || EngineLoop.BeforeMessage == null)
			{
				peers.Clear();
				parts.Clear();
				EngineLoop.BeforeMessage = Enter;
				Physics.IgnorePair = (a, b) => Peer(a.transform.root.gameObject) != Peer(b.transform.root.gameObject) && Peer(a.transform.root.gameObject) != null && Peer(b.transform.root.gameObject) != null;
			}
			foreach (GameObject root in Roots().Except(before))
			{
				peers[root] = game;
			}
			Component[] own = game.transform.parent.GetComponentsInChildren<Component>(true);
			// A peer without a matchData of its own (the host) keeps the menus' one.
			parts[game] = singletons.Select(field => own.FirstOrDefault(c => field.FieldType.IsInstanceOfType(c)) ?? (field.FieldType == typeof(matchData) ? matchData.Instance : null)).ToArray();
		}

		static SimpleGameManager Peer(GameObject root)
		{
			SimpleGameManager game;
			if (!peers.TryGetValue(root, out game))
			{
				NetworkInfo cube = root.GetComponent<NetworkInfo>();
				NetworkTestContext context = cube != null ? cube.m_context as NetworkTestContext : null;
				if (context == null)
				{
					return null;
				}
				game = context.manager;
				peers[root] = game;
			}
			return game;
		}

		static void Enter(MonoBehaviour behaviour)
		{
			SimpleGameManager game = Peer(behaviour.transform.root.gameObject);
			if (game == null)
			{
				return;
			}
			for (int i = 0; i < singletons.Length; i++)
			{
				if (singletons[i].GetValue(null) as Object != null)
				{
					singletons[i].SetValue(null, parts[game][i]);
				}
			}
		}
	}
}
