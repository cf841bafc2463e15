// Stands in for the two game instances of an online match. On two machines each peer's code sees its
// own SimpleGameManager.Instance and NetworkSync.instance; with both peers in one process, before each
// message a behaviour runs (Update, a trigger, a coroutine step...) these are set to the peer the
// behaviour belongs to: the root objects that peer's builder made, or for cubes made later, the peer
// whose context their NetworkInfo joined. Objects of neither peer leave them as they are.
// The component hides an object while the rest of its peer wakes (on the peer's root, it wakes first)
// and shows it again (on the peer's last child), so that the peer's game manager finds its own ball.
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

		static readonly FieldInfo instance = typeof(SimpleGameManager).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic);
		static readonly Dictionary<GameObject, SimpleGameManager> peers = new Dictionary<GameObject, SimpleGameManager>();
		static readonly Dictionary<SimpleGameManager, NetworkSync> syncs = new Dictionary<SimpleGameManager, NetworkSync>();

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
				syncs.Clear();
				EngineLoop.BeforeMessage = Enter;
			}
			foreach (GameObject root in Roots().Except(before))
			{
				peers[root] = game;
			}
			syncs[game] = game.transform.parent.GetComponentInChildren<NetworkSync>();
		}

		static void Enter(MonoBehaviour behaviour)
		{
			GameObject root = behaviour.transform.root.gameObject;
			SimpleGameManager game;
			if (!peers.TryGetValue(root, out game))
			{
				NetworkInfo cube = root.GetComponent<NetworkInfo>();
				NetworkTestContext context = cube != null ? cube.m_context as NetworkTestContext : null;
				if (context == null)
				{
					return;
				}
				game = context.manager;
				peers[root] = game;
			}
			if (game == null)
			{
				return;
			}
			instance.SetValue(null, game);
			NetworkSync.instance = syncs[game];
		}
	}
}
