/*
 * Runs a one-on-one dodge drill. Team 0 player 1 dribbles while team 1 player 1 chases it. Each
 * frame, Challenge restarts the drill if the ball is lost, and sets `done` when a dodge lands
 * during the opponent's hit or tackle. Once that overlap ends, a "great" sign shows and Done
 * counts down to the talk state. Enter copies the shared players table into playersAux and nulls
 * slot 2 of both teams, and Leave copies it back.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameManagerState_TutorialDodge : GameManagerState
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


        game.players[0][1].AddToGround();

        game.players[1][1].allowWalkSteal = false;

        game.Ball.Rb.isKinematic = false;
        game.Ball.SetState<BallState_Loose>();

        game.SwitchPlayerTo(game.players[0][1], 0, false, true);

        game.players[0][1].allowWalkSteal = false;

        // The opponent starts 30 units right of the origin and the dribbler 10 units left. The
        // ball's first placement here is replaced when it is handed to the dribbler below.
        game.players[1][1].transform.position = Vector3.zero + Vector3.right * 30;

        game.Ball.SetPosition(Vector3.zero + Vector3.right * 30);

        game.players[0][1].transform.position = Vector3.zero - Vector3.right * 10;



        counter = 0;


        game.GameCamera.SetTargetGameObject(game.Ball.transform);
        onUpdate = Challenge;
        SetText(TutorialManager.instance.ControllerTypeNumber);


        // The ball goes through Loose and then Dribbling, with the FSMData carrying the dribbler.
        // The tutorial dribbling state is set only after the ball is already attached.
        game.Ball.SetState<BallState_Loose>();
        game.Ball.SetPosition(game.players[0][1].transform.position);
        game.Ball.SetState<BallState_Dribbling>(new FSMData(game.players[0][1]));
        game.players[0][1].SetState<GamePlayerState_TutorialDribbling>();

        game.players[1][1].LoadDificulty(matchData.Difficulty.easy);
        // The chase state targets the dribbler. Its bool and float values are read by that state,
        // and the slide-tackle drill passes different values.
        FSMData chaseData = new FSMData();
        chaseData.GamePlayerData = game.players[0][1];
        chaseData.BoolData = true;
        chaseData.FloatData = 4;
        game.players[1][1].IsDefender = false;
        game.players[1][1].SetState<GamePlayerState_TutorialChase>(chaseData);
        game.players[0][1].RefillEnergy();
        game.players[1][1].RefillEnergy();

        done = false;



        // The snapshot must be taken before slot 2 is nulled below, or Leave would restore nulls.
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

        EventManager.TriggerEvent("tutorialSpin", EventManager.Instance.GetEventData(null, 0, default(Vector3), null, string.Empty, 0f, null));


        SimpleGameManager.Instance.players[0][2].gameObject.SetActive(false);
        SimpleGameManager.Instance.players[1][2].gameObject.SetActive(false);

        // Nulling the slots, not just deactivating the objects, takes these players out of the
        // shared table for as long as the drill runs.
        SimpleGameManager.Instance.players[0][2] = null;
        SimpleGameManager.Instance.players[1][2] = null;
    }



    void SetText(int controller)
    {
        // Builds the sign from sprite indices offset by the controller number. For example,
        // controller 1 gives sprites 18, 13 and 16, and controller 2 gives 19, 14 and 17.
        int spriteX = 19;
        if (controller < 2)
            spriteX = 18;

        TutorialManager.instance.SetTutorialSign(
            "<sprite=" + spriteX
            + ">+<sprite=" + (12 + controller) +
            "> , <sprite=" + (15 + controller) + ">"
        );
    }

    public override void SetControllerType(int controllerNumber)
    {
        // Once onUpdate is Done, the "great" sign stays up and controller changes no longer
        // replace it.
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
            // Fails if the ball is loose, the opponent is in Auto, or a team 1 player holds the
            // ball. These checks are skipped while the opponent is mid hit or tackle, so the drill
            // does not reset during the very attack that should be dodged.
            if (
                ((game.Ball.CurrentState is BallState_Loose) ||
                (game.players[1][1].CurrentState is GamePlayerState_Auto) ||
                game.Ball.Dribbler != null && game.Ball.Dribbler.GetTeam() == 1)
                && ! (game.players[1][1].CurrentState is GamePlayerState_TryToHit)
                && ! (game.players[1][1].CurrentState is GamePlayerState_Tackle)
                )
            {
                // Passes through the out-of-bounds state, then after the fade idles both players
                // and enters this state again, so Enter rebuilds the whole setup.
                game.SetState<GameManagerState_OutOfBounds>();
                Fade.Instance.Activate(() =>
                {
                    game.players[0][1].SetState<GamePlayerState_Iddle>();
                    game.players[1][1].SetState<GamePlayerState_Iddle>();
                    game.SetState<GameManagerState_TutorialDodge>();
                });
            }
            else if(game.players[0][1].CurrentState is GamePlayerState_Dodge)
            {
                if (
                    game.players[1][1].CurrentState is GamePlayerState_TryToHit
                    || game.players[1][1].CurrentState is GamePlayerState_Tackle)
                {
                    // Success counts only when the dodge and the opponent's hit or tackle overlap
                    // in the same frame.
                    done = true;
                }
            }
                
        }
        else
        {
            // The && binds tighter than ||, so this reads: the dribbler is no longer dodging, or
            // the opponent is neither hitting nor tackling. The praise waits until the exchange is
            // over.
            if (!(game.players[0][1].CurrentState is GamePlayerState_Dodge)
                || !(game.players[1][1].CurrentState is GamePlayerState_TryToHit)
                && !(game.players[1][1].CurrentState is GamePlayerState_Tackle))
            {
                // counter is reused as the countdown that Done reads.
                counter = TutorialManager.instance.doneTime;

                onUpdate = Done;
                game.players[0][1].SetState<GamePlayerState_Iddle>();
                TutorialManager.instance.
                    SetTutorialSign(SmartLocalization.LanguageManager.Instance.GetTextValue("great")
                    , true);

            }

        }
    }

    /// <summary>
    /// Subtracts frame time from the doneTime loaded when the drill succeeded, then hands over to
    /// the talk state.
    /// </summary>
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




        // Writes the snapshot back into the shared table before the reactivations below, which
        // index into the restored entries.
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
