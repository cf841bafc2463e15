/*
 * Plays a three-stage screen transition: a fade-in (transitionA), an optional repeating loop
 * (Loop) and a fade-out (transitionB). Each stage hands over to the next through
 * TransitionAnimation events that PlayTransition subscribes to. While the screen is covered it
 * shows control hints for the current input device and one instruction panel. It can also fill a
 * progress bar and load a scene asynchronously by way of an empty scene. PlayTransition must be
 * called once after instantiation. Update drives the minimum-wait timer, and the object destroys
 * itself when the fade-out ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class transitionVideo : MonoBehaviour
{
    public Animator transitionA;
    public Animator Loop;
    public Animator transitionB;

    AsyncOperation async;
    AsyncOperation async2;
    GameObject objToDestroy;

    private System.Action onFadeInCompleteAction;
    private System.Action onFadeOutBeginAction;
    private System.Action onFadeOutCompleteAction;
    private System.Action onCompleteAction;
    private System.Action onSceneLoadAction;

    public Image progressBar;
    public Image progressBackground;

    bool loadScene;
    string scene;

    /// <summary>
    /// Besides a positive count, 0 skips the loop stage, and -1 loops until the async scene load
    /// has finished.
    /// </summary>
    int numLoops; //Num de loops que ha de fer
    int actualLoops; //Num de loops que fa

    bool useProgressBar;

    public GameObject[] instructions;
    int instructionsNumber;

    public float instructionsDelay = 1f;

    public GameObject[] xboxJoysticks;
    public GameObject[] psxJoysticks;
    public GameObject[] switchJoysticks;
    public GameObject[] keyboard;

    public GameObject[] type1Controls;
    public GameObject[] type2Controls;

    /// <summary>
    /// The default is overwritten in PlayTransition.
    /// </summary>
    private float timeToWait = 3;
    private float counter;
    private bool showInstructions;
    private bool transitionBtrigered;
    /// <summary>
    /// /////////Instructions
    /// </summary>
    /// <param name="onFadeInComplete"></param>
    /// <param name="onFadeOutBegin"></param>
    /// <param name="onFadeOutComplete"></param>
    /// <param name="onComplete"></param>
    /// <param name="numLoopsParam"></param>
    /// <param name="loadSceneParam"></param>
    /// <param name="instructionsNumberParam"></param>
    /// <param name="sceneParam"></param>
    /// <param name="useProgressBarParam"></param>
    /// <param name="OnSceneLoad"></param>
    public void PlayTransition(System.Action onFadeInComplete, System.Action onFadeOutBegin, System.Action onFadeOutComplete, System.Action onComplete, int numLoopsParam, bool loadSceneParam, int instructionsNumberParam = 0, string sceneParam = "", bool useProgressBarParam = false, System.Action OnSceneLoad = null, bool ShowInstructionsParam = true, float waitSecondsParam = 3)
    {
        counter = 0;
        // The wait depends on the frame time at the moment of this call. With waitSecondsParam 3
        // and deltaTime 0.02, timeToWait is 3 × 25.281406 × 0.02 ≈ 1.517 seconds of counter time.
        timeToWait = waitSecondsParam*25.281406f*Time.deltaTime;
        showInstructions = ShowInstructionsParam;
        EventManager.TriggerEvent("transitionIn", EventManager.Instance.GetEventData());
        // This resets the once-only guard for the fade-out, so the transitionB trigger and
        // onFadeOutBegin fire a single time.
        transitionBtrigered = false;
        //Controls Reset
        if (type1Controls != null && type2Controls != null)
        {
           
            // Control-type hints are handled only when both arrays are assigned. Both sets are
            // hidden first, then the set matching matchData.Instance.controller is shown, and any
            // other controller value leaves both hidden.
            for (int i = 0; i < type1Controls.Length; i++)
            {
                type1Controls[i].SetActive(false);
            }

            for (int i = 0; i < type2Controls.Length; i++)
            {
                type2Controls[i].SetActive(false);
            }

            if (matchData.Instance.controller == matchData.Controller.type1)
            {
                for (int i = 0; i < type1Controls.Length; i++)
                {
                    type1Controls[i].SetActive(true);
                }
            }
            else if (matchData.Instance.controller == matchData.Controller.type2)
            {
                for (int i = 0; i < type2Controls.Length; i++)
                {
                    type2Controls[i].SetActive(true);
                }
            }
        }
        // All device hints are hidden, then one set is chosen from the name of player 0's first
        // joystick. "XInput" selects the Xbox icons, "Sony DualShock" the PlayStation icons, and
        // any other joystick falls back to the Xbox icons. Keyboard icons are shown only when no
        // joystick is connected.
        for (int i = 0; i < xboxJoysticks.Length; i++)
        {
            xboxJoysticks[i].SetActive(false);
        }
        for (int i = 0; i < psxJoysticks.Length; i++)
        {
            psxJoysticks[i].SetActive(false);
        }
        for (int i = 0; i < switchJoysticks.Length; i++)
        {
            switchJoysticks[i].SetActive(false);
        }
        for (int i = 0; i < keyboard.Length; i++)
        {
            keyboard[i].SetActive(false);
        }
        var rewiredPlayer = Rewired.ReInput.players.GetPlayer(0);
        if (rewiredPlayer.controllers.joystickCount > 0)
        {
            if (rewiredPlayer.controllers.Joysticks[0].name.Contains("XInput"))
            {
                for (int i = 0; i < xboxJoysticks.Length; i++)
                {
                    xboxJoysticks[i].SetActive(true);
                }
            }
            else if (rewiredPlayer.controllers.Joysticks[0].name.Contains("Sony DualShock"))
            {
                for (int i = 0; i < psxJoysticks.Length; i++)
                {
                    psxJoysticks[i].SetActive(true);
                }
            }
            else
            {
                for (int i = 0; i < xboxJoysticks.Length; i++)
                {
                    xboxJoysticks[i].SetActive(true);
                }
            }
        }
        else
        {
            for (int i = 0; i < keyboard.Length; i++)
            {
                keyboard[i].SetActive(true);
            }
        }



        instructionsNumber = instructionsNumberParam;
        // All panels start hidden; the one at instructionsNumber is shown at the fade-in midpoint.
        for (int i = 0; i < instructions.Length; i++)
        {
            instructions[i].SetActive(false);
        }
        
       

        // The background stays hidden until fillProgressBar runs after the fade-in.
        progressBackground.gameObject.SetActive(false);
        progressBar.fillAmount = 0;
        useProgressBar = useProgressBarParam;

        // The listeners are attached after the trigger, because the events only fire later, from
        // the animations.
        transitionA.SetTrigger("transition");

        transitionA.GetComponent<TransitionAnimation>().onEndEvent.AddListener(transitionAReached);
        transitionA.GetComponent<TransitionAnimation>().onMediumEvent.AddListener(transitionAMedium);

        Loop.GetComponent<TransitionAnimation>().onEndEvent.AddListener(loopReached);

        transitionB.GetComponent<TransitionAnimation>().onEndEvent.AddListener(transitionBReached);
        transitionB.GetComponent<TransitionAnimation>().onMediumEvent.AddListener(transitionBMedium);

        // The object must survive the scene load that transitionAReached starts, so that the loop
        // and fade-out can finish.
        DontDestroyOnLoad(this);

        scene = sceneParam;
        loadScene = loadSceneParam;

        numLoops = numLoopsParam;
        actualLoops = 0;

        // Any of these callbacks may be null; each one is checked before it is invoked.
        onFadeInCompleteAction = onFadeInComplete;
        onFadeOutBeginAction = onFadeOutBegin;
        onFadeOutCompleteAction = onFadeOutComplete;
        onCompleteAction = onComplete;
        onSceneLoadAction = OnSceneLoad;
    }
    /// <summary>
    /// /////////Progress Bar
    /// </summary>
    /// <returns></returns>
    IEnumerator fillProgressBar()
    {
        // The loop runs until loopReached destroys the bar or its background, since Unity's null
        // check is true for destroyed objects.
        while (progressBackground != null && progressBar != null)
        {
            if (progressBackground != null && progressBackground.gameObject.activeInHierarchy == false)
            {
                progressBackground.gameObject.SetActive(true);
            }
            if (async2 != null)
            {
                if (async2.isDone == false)
                {
                    // While the load reports no progress, the bar creeps up by 0.05 per tick;
                    // after that it mirrors the real progress value.
                    if (async2.progress == 0)
                    {
                        progressBar.fillAmount += 0.05f;
                    }
                    else
                    {
                        progressBar.fillAmount = async2.progress;
                    }
                    
                }
            }
            else if (numLoops != 0 && numLoops != -1)
            {
                progressBar.fillAmount += 0.1f;
            }
            else
            {
                progressBar.fillAmount += 0.1f;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
    /// <summary>
    /// //FadeIn
    /// </summary>
    void transitionAMedium()
    {
        if (showInstructions == true)
        {
            // When instructions are shown, instructionsNumber must be a valid index into
            // instructions.
            instructions[instructionsNumber].SetActive(true);
        }
       
    }
    /// <summary>
    /// Runs at the end of the fade-in. It starts the progress bar and the scene load, removes the
    /// fade-in object, then either starts the loop or, with numLoops 0, goes straight to
    /// loopReached. onFadeInComplete fires last.
    /// </summary>
    void transitionAReached()
    {
        if (useProgressBar == true)
        {
            StartCoroutine(fillProgressBar());
        }
        StartCoroutine(destroyObjInSecs(0f, transitionA.gameObject));
        if (loadScene == true)
        {
            StartCoroutine(LoadNewScene());
        }
        if(numLoops != 0){
            Loop.SetTrigger("transition");
        }
        else
        {
            loopReached();
        }
        if (onFadeInCompleteAction != null)
        {
            onFadeInCompleteAction();
        }
    }
    /// <summary>
    /// Called at the end of each loop animation, and once directly when numLoops is 0. With
    /// numLoops 3, the first two calls raise actualLoops to 2. A later call fades out only once
    /// counter exceeds timeToWait, and until then each call does nothing. With numLoops 0 the
    /// fade-out starts at once, whatever the timer says.
    /// </summary>
    void loopReached()
    {
        if (numLoops != -1)
        {
            if (actualLoops < numLoops - 1)
            {
                actualLoops++;
            }
            else if ((actualLoops == numLoops-1 && counter > timeToWait) || (numLoops == 0))
            {
                // The guard keeps a repeated call from restarting transitionB or firing
                // onFadeOutBegin twice, while the destroy calls below may run again.
                if (transitionBtrigered == false)
                {
                    EventManager.TriggerEvent("transitionOut", EventManager.Instance.GetEventData());
                    transitionBtrigered = true;

                    transitionB.SetTrigger("transition");
                    if (onFadeOutBeginAction != null)
                    {
                        onFadeOutBeginAction();
                    }
                }
               
                StartCoroutine(destroyObjInSecs(0f, Loop.gameObject));

                if (progressBar != null)
                {
                    StartCoroutine(destroyObjInSecs(0f, progressBar.gameObject));
                }
                if (progressBackground != null)
                {
                    StartCoroutine(destroyObjInSecs(0f, progressBackground.gameObject));
                }
               
            }
        }
        // In the -1 mode the fade-out waits for both the finished scene load and the minimum time.
        // If no scene load was started, async2 stays null and this branch cannot run.
        if(numLoops == -1 && async2 != null &&  counter > timeToWait && async2.isDone == true ){
            if (transitionBtrigered == false)
            {
                
                EventManager.TriggerEvent("transitionOut", EventManager.Instance.GetEventData());
                transitionBtrigered = true;
                transitionB.SetTrigger("transition");
                if (onFadeOutBeginAction != null)
                {
                    onFadeOutBeginAction();
                }
            }
            StartCoroutine(destroyObjInSecs(0f, Loop.gameObject));

            if (progressBar != null)
            {
                StartCoroutine(destroyObjInSecs(0f, progressBar.gameObject));
            }
            if (progressBackground != null)
            {
                StartCoroutine(destroyObjInSecs(0f, progressBackground.gameObject));
            }
        }
    }

    /// <summary>
    /// //FadeOut
    /// </summary>
    void transitionBMedium()
    {
        // Instruction panels are hidden at the fade-out midpoint, while the screen is still
        // covered.
        for (int i = 0; i < instructions.Length; i++)
        {
            instructions[i].SetActive(false);
        }
    }
    /// <summary>
    /// Runs at the end of the fade-out. Both callbacks fire before the whole transition object is
    /// destroyed.
    /// </summary>
    void transitionBReached()
    {
        if (onFadeOutCompleteAction != null)
        {
            onFadeOutCompleteAction();
        }
        if (onCompleteAction != null)
        {
            onCompleteAction();
        }
        StartCoroutine(destroyObjInSecs(0f, gameObject));

    }


    IEnumerator destroyObjInSecs(float secs, GameObject destroyObj)
    {
        yield return new WaitForSeconds(secs);
        Destroy(destroyObj);
    }



    /// <summary>
    /// An empty scene is loaded first, and garbage collection plus UnloadUnusedAssets run before
    /// the target scene loads. async2 is set here, and fillProgressBar and loopReached both read
    /// it.
    /// </summary>
    IEnumerator LoadNewScene()
    {

        async = SceneManager.LoadSceneAsync("Empty Scene");
        while (!async.isDone)
        {
            yield return null;
        }
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        async2 = SceneManager.LoadSceneAsync(scene);
        while (!async2.isDone)
        {
            yield return null;
        }
        // onSceneLoad fires once the target scene has fully loaded, which can happen before the
        // fade-out has begun.
        if (onSceneLoadAction != null)
        {
            onSceneLoadAction();
        }
    }

    public void Update()
    {
        // The counter starts at zero in PlayTransition, so the minimum wait is measured from the
        // start of the fade-in.
        counter += Time.deltaTime;
    }

    private void destroyObj()
    {
        Destroy(objToDestroy);
    }
}
