/*
 * Fades a black overlay in, loads a scene, then fades the overlay out and destroys itself.
 * StartTransition must run before the first Update, since it fetches the image Update paints, and
 * DontDestroyOnLoad keeps the overlay alive across the load.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TransitionManager : MonoBehaviour 
{
    public enum TransitionState
    {
        Enter,
        Wait,
        Exit
    }

    /// <summary>
    /// Holds the most recently awakened TransitionManager.
    /// </summary>
    public static TransitionManager instance;
    public TransitionState transitionState;

    private Image transitionImage;
    private float alphaValue; 
    private string targetScene;

    void Awake()
    {
        instance = this;
    }

    public void StartTransition(string targetScene)
    {
        transitionImage = GetComponentInChildren<Image>();
        transitionImage.color = new Color(0, 0, 0, alphaValue);

        this.targetScene = targetScene;

        DontDestroyOnLoad(this.gameObject);
        transitionState = TransitionState.Enter;
    }

    void Update()
    {
        if (transitionState == TransitionState.Enter)
        {
            // Alpha moves 0.1 per frame, not per second, so each fade takes about ten frames and
            // its length in seconds depends on frame rate.
            if (alphaValue < 1)
            {
                transitionImage.color = new Color(0, 0, 0, alphaValue);
                alphaValue += 0.1f;
            }
            else
            {
                transitionImage.color = new Color(0, 0, 0, 1);
                transitionState = TransitionState.Wait;

                // Subscribing before LoadScene ensures this load's callback is caught; the Wait
                // state does nothing until it fires.
                SceneManager.sceneLoaded += OnSceneLoaded;
                SceneManager.LoadScene(targetScene);
            }
        }
        else if (transitionState == TransitionState.Exit)
        {
            if (alphaValue > 0)
            {
                transitionImage.color = new Color(0, 0, 0, alphaValue);
                alphaValue -= 0.1f;
            }
            else
            {
                transitionImage.color = new Color(0, 0, 0, 0);
                Destroy(this.gameObject);
            }
        }
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Loads of other scenes are ignored, and the handler unsubscribes itself once the target
        // scene arrives.
        if (scene.name == targetScene && scene.isLoaded)
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            transitionState = TransitionState.Exit;            
        }
    }
}
