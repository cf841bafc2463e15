/*
 * Loads sceneName when GoToScene is called unless it is already active, either through the
 * transition video manager or directly, then removes this component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonToScene : MonoBehaviour
{
	public string sceneName;
	public bool loader;

	public void GoToScene()
	{
		if(SceneManager.GetActiveScene().name != sceneName)
		{
			if(loader)
			{
				Singleton<transitionVideoManager>.Instance.GoToScene(sceneName, UnityEngine.Random.Range(1, 5));
			}
			else
			{
				UnityEngine.Application.LoadLevel(sceneName);
			}
			Destroy(this);
		}

	}
}
