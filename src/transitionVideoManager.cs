/*
 * A singleton entry point that spawns transition prefabs from Resources and sets them running. The
 * playing flag blocks overlapping transitions: calls made while one is running are ignored.
 * onCompleted is passed in as the onComplete callback, so the flag clears when the fade-out ends.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class transitionVideoManager : Singleton<transitionVideoManager>
{
    public bool playing;

   
    /// <summary>
    /// Plays the standard prefab with no scene load, so numLoops must not be -1. In that mode the
    /// transition never fades out and playing stays true.
    /// </summary>
    public void PlayTransition(System.Action onFadeInComplete, System.Action onFadeOutBegin, System.Action onFadeOutComplete, int numLoops, bool showProgressBar = false, int instructionsNumber = 0, bool showInstructions = true, float waitSeconds = 1f)
    {
        if (playing == false)
        {
            var transitionPrefab = Resources.Load("UI/TransitionVideo") as GameObject;
            var transObj = Instantiate(transitionPrefab).GetComponent<transitionVideo>();
            transObj.PlayTransition(onFadeInComplete, onFadeOutBegin, onFadeOutComplete, onCompleted, numLoops, false, instructionsNumber, "",showProgressBar, null, showInstructions,waitSeconds);
            playing = true;
        }
    }

    /// <summary>
    /// Uses the fast prefab. Its default numLoops of 0 skips the loop stage and fades out as soon
    /// as the fade-in ends.
    /// </summary>
    public void PlayFastTransition(System.Action onFadeInComplete, System.Action onFadeOutBegin, System.Action onFadeOutComplete, int numLoops = 0, bool showProgressBar = false, int instructionsNumber = 0, bool showInstructions = true, float waitSeconds = 1f)
    {
        if (playing == false)
        {
            var transitionPrefab = Resources.Load("UI/FastTransitionVideo") as GameObject;
            var transObj = Instantiate(transitionPrefab).GetComponent<transitionVideo>();
            transObj.PlayTransition(onFadeInComplete, onFadeOutBegin, onFadeOutComplete, onCompleted, numLoops, false, instructionsNumber, "",showProgressBar, null,showInstructions,waitSeconds);
            playing = true;
        }
    }

    public void onCompleted()
    {
        playing = false;
    }

    /// <summary>
    /// Loads the named scene in -1 loop mode with the progress bar on. It fades out only after the
    /// load is done and the minimum wait has passed, using a fixed waitSeconds of 3.
    /// </summary>
    public void GoToScene(string scene, int instructionsNumber = 0, System.Action OnChangeScene = null, bool showIntructions = true)
    {
        if (playing == false)
        {
            var transitionPrefab = Resources.Load("UI/TransitionVideo") as GameObject;
            var transObj = Instantiate(transitionPrefab).GetComponent<transitionVideo>();
            transObj.PlayTransition(null, null, null, onCompleted, -1, true, instructionsNumber,scene, true, OnChangeScene,showIntructions,3);
            playing = true;
        }
    }
}
