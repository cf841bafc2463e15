using UnityEngine;

/// <summary>
/// Base of the game's managers: the live instance of T, found among the loaded objects or else
/// created on a new GameObject, and kept across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T) FindObjectOfType(typeof(T));

				if (instance == null)
				{
					GameObject singleton = new GameObject(typeof(T).Name);
					instance = singleton.AddComponent<T>();
				}

				DontDestroyOnLoad(instance.gameObject);
			}

			return instance;
		}
	}
}
