/*
 * Runs a jump-dodge drill against a slide tackle. Team 0 player 1 dribbles while team 1 player 1
 * chases it. Challenge restarts the drill when the ball is lost, and sets `done` when a DodgeAir
 * overlaps the opponent's SlideTackling. After that overlap ends, a "great" sign shows and Done
 * counts down to the talk state. Enter snapshots the shared players table and nulls slot 2 of both
 * teams, and Leave restores the table and idles both drill players.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameManagerState_TutorialDodgeSlideTackle : GameManagerState
{
    public GameObject CanvasUI;


    public float canvasFadeInTime = 3;

    GamePlayer[][] playersAux;
    float counter;

    System.Action onUpdate;

    bool done;

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);


        game.players[1][1].allowWalkSteal = false;

        game.Ball.Rb.isKinematic = false;
        game.Ball.SetState<BallState_Loose>();

        game.SwitchPlayerTo(game.players[0][1], 0, false, true);

        game.players[0][1].allowWalkSteal = false;

        // The opponent starts 30 units right of the origin and the dribbler 10 units left. The
        // ball is moved onto the dribbler further down.
        game.players[1][1].transform.position = Vector3.zero + Vector3.right * 30;

        game.players[0][1].transform.position = Vector3.zero - Vector3.right * 10;



        counter = 0;


        game.GameCamera.SetTargetGameObject(game.Ball.transform);
        onUpdate = Challenge;
        SetText(TutorialManager.instance.ControllerTypeNumber);


        // Moving the ball to the dribbler and switching it through Loose into Dribbling attaches
        // it to team 0 player 1 before that player's tutorial state starts.
        game.Ball.SetState<BallState_Loose>();
        game.Ball.SetPosition(game.players[0][1].transform.position);
        game.Ball.SetState<BallState_Dribbling>(new FSMData(game.players[0][1]));
        game.players[0][1].SetState<GamePlayerState_TutorialDribbling>();

        game.players[1][1].LoadDificulty(matchData.Difficulty.easy);
        // The chase values differ from the ground-dodge drill (float 10, bool false). The chase
        // state interprets them.
        FSMData chaseData = new FSMData();
        chaseData.GamePlayerData = game.players[0][1];
        chaseData.FloatData = 10;
        chaseData.BoolData = false;
        game.players[1][1].IsDefender = false;
        game.players[1][1].SetState<GamePlayerState_TutorialChase>(chaseData);
        game.players[1][1].RefillEnergy();
        game.players[0][1].RefillEnergy();

        done = false;



        // The copy must happen before slot 2 is nulled so Leave can put those players back.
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

        EventManager.TriggerEvent("tutorialJump", EventManager.Instance.GetEventData(null, 0, default(Vector3), null, string.Empty, 0f, null));

        SimpleGameManager.Instance.players[0][2].gameObject.SetActive(false);
        SimpleGameManager.Instance.players[1][2].gameObject.SetActive(false);
        SimpleGameManager.Instance.players[0][2] = null;
        SimpleGameManager.Instance.players[1][2] = null;
    }



    /// <summary>
    /// Prefixes the localized instruction to two sprites. For example, controller 0 gives sprites
    /// 18 and 15, and controller 3 gives 19 and 18.
    /// </summary>
    void SetText(int controller)
    {
        int spriteX = 19;
        if (controller < 2)
            spriteX = 18;

        TutorialManager.instance.SetTutorialSign(
            SmartLocalization.LanguageManager.Instance.GetTextValue("tutorial text 15") + " <sprite=" +
            spriteX
            + ">+<sprite=" + (15 + controller) +
            "> "
        );
    }

    public override void SetControllerType(int controllerNumber)
    {
        // Keeps the "great" sign from being overwritten after success.
        if (onUpdate != Done)
            SetText(controllerNumber);
    }

  



    protected override void Update()
    {
        onUpdate();
    }

    void Challenge()
    {
        
        if (!done)
        {
            // Fails if the ball is loose, the opponent is in Auto, or team 1 holds the ball. These
            // checks are ignored while the opponent is slide tackling, since that is the attack
            // the player must jump.
            if (
                ((game.Ball.CurrentState is BallState_Loose) ||
                (game.players[1][1].CurrentState is GamePlayerState_Auto) ||
                game.Ball.Dribbler != null && game.Ball.Dribbler.GetTeam() == 1)
                && !(game.players[1][1].CurrentState is GamePlayerState_SlideTackling)
                )
            {
                // The fade callback only re-enters this state. Unlike the ground-dodge drill, the
                // players are idled in Leave, which runs on the way out.
                game.SetState<GameManagerState_OutOfBounds>();
                Fade.Instance.Activate(() =>
                {
                    game.SetState<GameManagerState_TutorialDodgeSlideTackle>();
                });
            }
            else if (game.players[0][1].CurrentState is GamePlayerState_DodgeAir)
            {
                // Only an airborne dodge that overlaps a slide tackle counts.
                if (game.players[1][1].CurrentState is GamePlayerState_SlideTackling)
                {
                    done = true;
                }
            }

        }
        else
        {
            // Fires once either player leaves its state, so the praise follows the end of the jump
            // or of the tackle.
            if (!(game.players[0][1].CurrentState is GamePlayerState_DodgeAir)
                || !(game.players[1][1].CurrentState is GamePlayerState_SlideTackling))
            {
                // counter now holds the doneTime countdown read by Done.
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


        // Idling both players here covers every exit, including the failure restart, before the
        // ball is sent out of bounds.
        game.players[0][1].SetState<GamePlayerState_Iddle>();
        game.players[1][1].SetState<GamePlayerState_Iddle>();

        game.Ball.SetState<BallState_OutOfBounds>();





        // Restores the shared table from the snapshot before reactivating entries taken from it.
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
