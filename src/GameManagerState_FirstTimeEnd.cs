/*
 * Runs the half-time break. On entry it restores the match clock for the second half, fades the
 * HUD out and grabs the object tagged Managers. Update then counts down a short per-frame ramp and
 * launches the secondTime coroutine once. That coroutine calls Rest on every player of both teams,
 * plays the half-time videos and voice line, fades the screen while the second half and a kick-off
 * for team 1 are set up, and finally shows the HUD again and finishes the kick-off. Continue and
 * End are public alternatives that run a transition video instead, either resuming play or loading
 * nextScreen and destroying the managers object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Rewired;

public class GameManagerState_FirstTimeEnd : GameManagerState
{
    float currentTime;

    public float time = 3f;
    public string nextScreen = "Splash";
    public GameObject managers;
    public controllersManager controllersManager;
    /// <summary>
    /// ts is only a countdown for Update; tsf keeps the time scale seen on entry so Continue can
    /// restore it.
    /// </summary>
    float ts, tsf;
    float fadeSpeed;
    private bool allowed = true;

    public CanvasGroup hud;

    public float hudFadeOutTime = 0.3f;

    public float hudFadeInTime = 0.3f;

   public override void Enter(FSMData data = null)
    {
        base.Enter(data);

        currentTime = time;

        /* --Retomo el reloj comenzado el segundo tiempo */
        game.GameTime = game.GetRealTotalTime(0);
        game.GetHudManager().SetClock(game.GameTime);

        ts = Time.timeScale;
        tsf = Time.timeScale;

        managers = GameObject.FindGameObjectWithTag("Managers");

        // SetUpdate(true) makes the fade run on unscaled time, so it completes even while the time
        // scale is lowered.
        hud.DOFade(0f, hudFadeOutTime).SetUpdate<Tweener>(true);
    }

    public void Continue()
    {
        /*reanudo el partido*/
        game.StartSecondTime();

        game.ResetGameTime();

        // Restores the time scale captured in Enter before the transition plays.
        Time.timeScale = tsf;

        // The first callback sets up the kick-off for team 1 and the third finishes it; the middle
        // slot is passed null.
        transitionVideoManager.Instance.PlayTransition(
            () =>
            {

                game.MiddleKickOff(1);
            },
            null,
            () =>
            {
                game.MiddleKickOffPartTwo(1);

            },
            2,     //time
            false, //bool playJingle
            0,  //int jingleDelayInMilliseconds
            true,  //scale to fit
            1f);   //min scale

        Camera.main.gameObject.GetComponent<GameCamera1>().InitCam();

    }

    public void End()
    {

        // Here the first callback loads nextScreen and the second destroys the managers object; 5
        // is passed where Continue passes 2.
        transitionVideoManager.Instance.PlayTransition(
            () =>
            {
                goToScene();
            },
            () =>
            {
                destroy();
            },
            null,
            5,     //time
            true, //bool playJingle
            0,  //int jingleDelayInMilliseconds
            true,  //scale to fit
            1f);

    }


    public void goToScene()
    {
        SceneManager.LoadScene(nextScreen);

    }

    public void  destroy()
    {
        Destroy(managers);

    }

    protected override void Update()
    {
        if (allowed)
        {

            // Starting from a time scale of 1, ts drops by 0.04 a frame and reaches the 0.4 floor
            // after roughly fifteen frames; a larger start is capped at 2, which gives about forty
            // frames.
            ts = Mathf.Clamp(ts - 0.04f, 0.4f, 2f);
            if (ts <= 0.4f)
            {
                // Clearing allowed before starting the coroutine keeps later frames from starting
                // it again.
                allowed = false;
                StartCoroutine(secondTime());
            }
        }



    }


    IEnumerator returnFadeSpeed(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        // Puts back the fade speed saved in secondTime, three seconds after the faster fade
        // begins.
        Fade.Instance.Speed = fadeSpeed;
    }


    IEnumerator secondTime()
    {
        for (int i = 0; i < game.players[0].Length; i++)
        {
            game.players[0][i].Rest();
        }

        for (int i = 0; i < game.players[1].Length; i++)
        {
            game.players[1][i].Rest();
        }

        EventManager.TriggerEvent("firsttimeend", EventManager.Instance.GetEventData());

        game.GetVideoInstance.PlayVideo(2);

        yield return new WaitForSeconds(3f);

        fadeSpeed = Fade.Instance.Speed;
        // Fade.Instance is shared, so its speed is saved first and restored later by
        // returnFadeSpeed.
        Fade.Instance.Speed = 2f;
        Fade.Instance.StayCounter = 2f;


        Fade.Instance.Activate(() =>
        {
            Camera.main.gameObject.GetComponent<GameCamera1>().InitCam();
            game.StartSecondTime();
            game.MiddleKickOff(1);
        });

        StartCoroutine(returnFadeSpeed(3f));
        yield return new WaitForSeconds(2f);

        game.GetVideoInstance.PlayVideo(3);

        GameSoundManager.Instance.PlayVoiceFx("voiceSecondHalf");

        yield return new WaitForSeconds(3f);

        EventManager.TriggerEvent("kickOff", EventManager.Instance.GetEventData());

        game.GetVideoInstance.PlayVideo(0);

        // Like the fade-out in Enter, this runs on unscaled time.
        hud.DOFade(1f, hudFadeInTime).SetUpdate<Tweener>(true);

        game.MiddleKickOffPartTwo(1);

        Camera.main.gameObject.GetComponent<GameCamera1>().InitCam();
    }




    public override void Leave()
    {
        base.Leave();
    }
}
