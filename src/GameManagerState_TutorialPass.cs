/*
 * Runs a passing drill between team 0 players 1 and 2, with both team 1 field players removed from
 * the shared table. Challenge counts each change of the ball's last toucher, and after three
 * changes it shows "great" and switches to Done. Done reuses the same counter as a countdown to
 * the talk state. Any ball contact with a side line, goal, or goal side restarts the drill through
 * a fade, including after success.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameManagerState_TutorialPass : GameManagerState
{
    public GameObject CanvasUI;


    public float canvasFadeInTime = 3;

    GamePlayer[][] playersAux;
    float counter;

    System.Action onUpdate;

    GamePlayer lastPlayerTouched;

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);

        // Sending the ball out of bounds and then loose with zero velocity clears its previous
        // state before play starts.
        game.Ball.Rb.isKinematic = false;
        game.Ball.SetState<BallState_OutOfBounds>();
        game.Ball.SetState<BallState_Loose>();
        game.players[0][1].SetState<GamePlayerState_Iddle>();
        game.Ball.SetVelocity(Vector3.zero);

        // The receiver stands 20 units right of the origin and the passer 2 units left, with the
        // ball placed on the passer below.
        game.players[0][2].transform.position = Vector3.zero + Vector3.right * 20;
        game.players[0][1].transform.position = Vector3.zero - Vector3.right * 2;




        EventManager.TriggerEvent("tutorialPass", EventManager.Instance.GetEventData(null, 0, default(Vector3), null, string.Empty, 0f, null));

        counter = 0;


        game.players[0][1].RefillEnergy();
        game.players[0][2].RefillEnergy();



        game.Ball.SetState<BallState_Loose>();
        game.players[0][1].LookAtPoint(Vector3.zero);
        game.players[0][1].SetState<GamePlayerState_PlayerControlled>();


        game.SwitchPlayerTo(game.players[0][1], 0, true, false);


        game.players[0][2].SetState<GamePlayerState_Iddle>();




        game.GameCamera.SetTargetGameObject(game.Ball.transform);
        onUpdate = Challenge;
        SetText(TutorialManager.instance.ControllerTypeNumber);



        lastPlayerTouched = null;

        game.Ball.NetOut();
        game.Ball.SetPosition(game.players[0][1].transform.position);



        // The snapshot must be taken before the team 1 slots are nulled so Leave can restore them.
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


        SimpleGameManager.Instance.players[1][1].gameObject.SetActive(false);
        SimpleGameManager.Instance.players[1][2].gameObject.SetActive(false);
        SimpleGameManager.Instance.players[1][1] = null;
        SimpleGameManager.Instance.players[1][2] = null;


    }



    void SetText(int controller)
    {
        
        // For example, controller 0 gives sprites 0 and 9, and controller 1 gives 1 and 10.
        TutorialManager.instance.SetTutorialSign(SmartLocalization.LanguageManager.Instance.GetTextValue("tutorial text 10")+" <sprite=" + (controller) +
            "> / <sprite=" + (9 + controller) + ">");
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
        // counter counts touches here and is exact for whole numbers from 0. Because the current
        // dribbler is also recorded below, keeping the ball adds nothing. Three counts need the
        // ball to change hands three times, for example passer, receiver, passer, receiver.
        if (game.Ball.LastPlayerTouched != null && game.Ball.LastPlayerTouched != lastPlayerTouched)
        {
            counter++;
            lastPlayerTouched = game.Ball.LastPlayerTouched;

            if (counter == 3)
            {
                // From here, counter holds a time countdown rather than a touch count.
                counter = TutorialManager.instance.doneTime;

                onUpdate = Done;
                game.players[0][1].SetState<GamePlayerState_Iddle>();
                game.players[0][2].SetState<GamePlayerState_Iddle>();
                TutorialManager.instance.
                    SetTutorialSign(SmartLocalization.LanguageManager.Instance.GetTextValue("great")
                    , true);

            }


            
        }

        // Recording the dribbler means a player's own later touch of the ball they carry does not
        // count as a new one.
        if (game.Ball.Dribbler != null)
            lastPlayerTouched = game.Ball.Dribbler;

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




        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < SimpleGameManager.Instance.maxPlayer; j++)
            {
                // Puts back the team 1 players nulled in Enter before they are reactivated below.
                SimpleGameManager.Instance.players[i][j] = playersAux[i][j];
            }
        }

        SimpleGameManager.Instance.players[0][2].gameObject.SetActive(true);
        SimpleGameManager.Instance.players[1][1].gameObject.SetActive(true);
        SimpleGameManager.Instance.players[1][2].gameObject.SetActive(true);


    }


    public override void OnManagerTriggerEnter(Collider other)
    {
        string layerName = LayerMask.LayerToName(other.gameObject.layer);

        // Unlike the shooting drill, this check does not look at onUpdate, so it restarts the
        // drill even while Done is counting down.
        if (layerName == "Lateral" || layerName == "GoalLeft" || layerName == "GoalRight" || layerName == "GoalSideLeft" || layerName == "GoalSideRight")
        {
            game.SetState<GameManagerState_OutOfBounds>();
            Fade.Instance.Activate( () =>
            {
                game.SetState<GameManagerState_TutorialPass>();
            });
        }
    }
}
