/*
 * Runs a sprint drill. Team 0 player 1 stands at the origin facing right while the ball is parked
 * far below the pitch as a kinematic body, and the other field players are removed from the shared
 * table. Challenge counts down walkCounter only on frames when the player is running fast enough.
 * When the countdown passes zero, it shows "great" and Done counts down to the talk state. Leave
 * makes the ball non-kinematic again and restores the players table.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameManagerState_TutorialRun : GameManagerState
{
    public GameObject CanvasUI;


    public float canvasFadeInTime = 3;

    GamePlayer[][] playersAux;
    public float walkCounter = 3;
    float counter;
    
    System.Action onUpdate;

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);

        game.players[0][1].LookAtDirection(Vector3.right);
        game.players[0][1].FacingDirection = Vector3.right;
        // The ball is made kinematic and moved 10000 units down so it stays out of play during the
        // drill.
        game.Ball.Rb.isKinematic = true;

        game.Ball.SetPosition(Vector3.up * - 10000);

        game.players[0][1].transform.position = Vector3.zero;


        // counter starts at walkCounter and is reloaded with doneTime on success.
        counter = walkCounter;

        game.players[0][1].SetState<GamePlayerState_PlayerControlled>();
        game.GameCamera.SetTargetGameObject(game.players[0][1].transform);
       
        onUpdate = Challenge;
        SetText(TutorialManager.instance.ControllerTypeNumber);
        game.Ball.SetState<BallState_Loose>();

        // The snapshot must be taken before the three slots are nulled so Leave can restore them.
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

        EventManager.TriggerEvent("tutorialRun", EventManager.Instance.GetEventData(null, 0, default(Vector3), null, string.Empty, 0f, null));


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

        // For example, controller 1 gives sprites 18 and 13, and controller 2 gives 19 and 14.
        TutorialManager.instance.SetTutorialSign(SmartLocalization.LanguageManager.Instance.GetTextValue("tutorial text 6")+" <sprite=" + spriteX
            + ">+<sprite=" + (12 + controller) +
            ">");
    }

    public override void SetControllerType(int controllerNumber)
    {
        if (onUpdate != Done)
            SetText(controllerNumber);
    }




    protected override void Update()
    {
        onUpdate();
    }

    void Challenge()
    {
        // A squared speed above 10 means a speed above about 3.16 units per second, and the mover
        // must also report running.
        if (   game.players[0][1].Rb.velocity.sqrMagnitude > 10
            && game.players[0][1].Mover.IsRunning )
        {
            // The countdown is not reset when the player stops, so running time accumulates. With
            // walkCounter 3, the drill needs three seconds of running in total.
            counter -= Time.deltaTime;
            if (counter < 0)
            {
                // counter now holds the doneTime countdown that Done reads.
                counter = TutorialManager.instance.doneTime;

                onUpdate = Done;
                game.players[0][1].SetState<GamePlayerState_Iddle>();
                TutorialManager.instance.
                    SetTutorialSign(SmartLocalization.LanguageManager.Instance.GetTextValue("great")
                    , true);
            }

        }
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
        game.Ball.Rb.isKinematic = false;
        CanvasUI.SetActive(true);

        game.Ball.SetState<BallState_OutOfBounds>();

        // Restores the shared table from the snapshot before reactivating the entries nulled in
        // Enter.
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

}
