/*
 * Spawns the "UI/Transition" prefab from Resources and hands the target scene to its
 * TransitionManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenManager : MonoBehaviour 
{
    public void CreateTransition(string targetScene)
    {
        GameObject instance = (GameObject)Instantiate(Resources.Load("UI/Transition"));
        TransitionManager transitionManager = instance.GetComponentInChildren<TransitionManager>();
        transitionManager.StartTransition(targetScene);
    }
}
