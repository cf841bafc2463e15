/*
 * On the first run (stored "tutorial" flag 0) points the sibling ButtonToScene at "Soccer
 * Tutorial" and stores 1; every run makes it use the loader.
 */
using UnityEngine;

public class ForceTutorial : MonoBehaviour
{
	void Awake ()
	{
		if(Singleton<PrefsContainer>.Instance.GetInt("tutorial", 0) == 0)
		{
			GetComponent<ButtonToScene>().sceneName = "Soccer Tutorial";
			GetComponent<ButtonToScene>().loader = true;
			Singleton<PrefsContainer>.Instance.SetInt("tutorial", 1);
		}
		else
		{
			GetComponent<ButtonToScene>().loader = true;
		}
	}
}
