/*
 * Runs a shooting drill in which team 0 player 1 is alone with a loose ball near the right goal.
 * Per-frame play does nothing in Challenge. Results come from trigger hits: entering GoalRight
 * while the ball is loose completes the tutorial, and other boundary layers restart it. onUpdate
 * doubles as a flag, and any code that checks for Challenge acts only while the attempt is live.
 * Restarts go through delayed Invoke calls, which Leave cancels.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameManagerState_TutorialGoal : GameManagerState
{
    public GameObject CanvasUI;


    public float canvasFadeInTime = 3;

    GamePlayer[][] playersAux;
    float counter;

    System.Action onUpdate;

    GamePlayer lastPlayerTouched;

    public float timeToRestart = 1;

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);

        game.Ball.StopBall();

        game.Ball.Rb.isKinematic = false;

        // The ball sits at x 45 and the shooter at x 40, so the shooter starts 5 units behind the
        // ball.
        game.Ball.SetPosition(Vector3.right * 45);



        game.Ball.SetState<BallState_Loose>();

        game.players[0][1].transform.position = Vector3.right*40;



        counter = 0;

        FSMData chaseData = new FSMData();

        game.players[0][1].SetState<GamePlayerState_TutorialKick>();
        game.players[0][1].RefillEnergy();

        // Snaps the camera's x to the ball's x and keeps its current height and depth, so the view
        // starts level with the ball before it follows the penalty marker.
        game.GameCamera.transform.position = Vector3.right *game.Ball.transform.position.x + game.GameCamera.transform.position.y* Vector3.up+ game.GameCamera.transform.position.z * Vector3.forward;

        game.GameCamera.SetTargetGameObject(GameObject.FindGameObjectWithTag("PenaltyRight").transform);
        onUpdate = Challenge;
        SetText(TutorialManager.instance.ControllerTypeNumber);




        game.Ball.SetState<BallState_Loose>();
        lastPlayerTouched = null;



        // The snapshot of the shared players table must precede the nulling below so Leave can
        // restore the three removed slots.
        playersAux = new GamePlayer[2][];

        playersAux[0] = new GamePlayer[SimpleGameManager.Instance.maxPlayer];
        playersAux[1] = new GamePlayer[SimpleGameManager.Instance.maxPlayer];

        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < SimpleGameManager.Instance.maxPlayer; j++)
            {
                playersAux[i][j] = SimpleGameManager.Instance.players[i][j];
            }
        }

        game.players[0][1].RefillEnergy();

        EventManager.TriggerEvent("tutorialShoot", EventManager.Instance.GetEventData(null, 0, default(Vector3), null, string.Empty, 0f, null));

        SimpleGameManager.Instance.players[0][2].gameObject.SetActive(false);
        SimpleGameManager.Instance.players[1][1].gameObject.SetActive(false);
        SimpleGameManager.Instance.players[1][2].gameObject.SetActive(false);

        SimpleGameManager.Instance.players[0][2] = null;
        SimpleGameManager.Instance.players[1][1] = null;
        SimpleGameManager.Instance.players[1][2] = null;
    }



    void SetText(int controller)
    {
        int spriteX = 19;
        if (controller < 2)
            spriteX = 18;

        // For example, controller 0 gives sprites 18 and 3, and controller 2 gives 19 and 5.
        TutorialManager.instance.SetTutorialSign("<sprite=" + spriteX
            + "> + <sprite=" + (3 + controller) +
            ">");
    }

    public override void SetControllerType(int controllerNumber)
    {
        // After completion, the "Tutorial Complete" sign is not replaced by controller changes.
        if (onUpdate != Done)
            SetText(controllerNumber);
    }






    protected override void Update()
    {
        onUpdate();
    }

    void Challenge()
    {
    }

    void Done()
    {
        counter -= Time.deltaTime;

        if (counter < 0)
        {
            game.SetState<GameManagerState_TutorialTalk>();
        }
    }



    public override void Leave()
    {
        base.Leave();

        // Cancels pending Restart or DoRestart calls so a scheduled restart cannot fire after this
        // state has been left.
        CancelInvoke();


        game.Ball.Rb.isKinematic = true;
        CanvasUI.SetActive(true);

        game.Ball.SetState<BallState_OutOfBounds>();


        game.Ball.StopBall();




        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < SimpleGameManager.Instance.maxPlayer; j++)
            {
                SimpleGameManager.Instance.players[i][j] = playersAux[i][j];
            }
        }

        SimpleGameManager.Instance.players[0][2].gameObject.SetActive(true);
        SimpleGameManager.Instance.players[1][1].gameObject.SetActive(true);
        SimpleGameManager.Instance.players[1][2].gameObject.SetActive(true);


    }



    /// <summary>
    /// Schedules a restart three seconds later. Restart itself ignores the call if the attempt has
    /// already ended.
    /// </summary>
    public void ForceLateRestart()
    {
        Invoke("Restart", 3);
    }

    void Restart()
    {
        // The guard lets only the first restart request through. Swapping onUpdate to an empty
        // action ends the attempt, so later triggers and repeated calls fall through.
        if (onUpdate == Challenge)
        {
            onUpdate = () => { };

            game.GameCamera.SetTargetGameObject(null);

            // Waits timeToRestart seconds with the camera detached before running the restart.
            Invoke("DoRestart", timeToRestart);
        }
    }

    void DoRestart()
    {

        // Passes through the out-of-bounds state, then re-enters this state after the fade so
        // Enter resets the ball and shooter.
        game.SetState<GameManagerState_OutOfBounds>();

        Fade.Instance.Activate(() =>
        {
            game.SetState<GameManagerState_TutorialGoal>();
        });
    }


    public override void OnManagerTriggerEnter(Collider other)
    {
        if (onUpdate == Challenge)
        {


            string layerName = LayerMask.LayerToName(other.gameObject.layer);

            // Touching a side line, the left goal, or either goal side fails the attempt.
            if (layerName == "Lateral" || layerName == "GoalLeft" || layerName == "GoalSideRight" || layerName == "GoalSideLeft")
            {
                Restart();
            }

            else if (layerName == "GoalRight")
            {

                // A goal counts only if the ball is loose when it reaches GoalRight. In any other
                // ball state, the attempt restarts.
                if (game.Ball.CurrentState is BallState_Loose)
                {
                    // counter is loaded with doneTime for Done's countdown to the talk state.
                    counter = TutorialManager.instance.doneTime;
                    onUpdate = Done;
                    game.players[0][1].SetState<GamePlayerState_Iddle>();
                    TutorialManager.instance.SetTutorialSign(SmartLocalization.LanguageManager.Instance.GetTextValue("Tutorial Complete"), true);
                }
                else
                    Restart();
            }
        }
    }

}
