/*
 * Penalty taker state. Entry stops the taker and, the first time a human keeper faces a penalty,
 * starts a tutorial that appears after 1.7 s of real time. Update counts down a 4 s wait, then
 * keeps setting delayCounter until the keeper moves or presses pass. After that it hides the
 * tutorial and runs the base free-kick update. A human taker shoots on the shot button and an AI
 * taker shoots at once, and both raise the kickPenalty event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GamePlayerState_PenaltyKick : GamePlayerState_FreeKick
{
    public bool showBar = false;

    /// <summary>
    /// Copied from the entry data's IntData and forwarded in the kickPenalty event.
    /// </summary>
    public int comingFromPenalties;

    /// <summary>
    /// Input of the last human player found on the keeper's team. It stays null if there is none.
    /// </summary>
    GameInput goalieInput;
    Animator tutorialAnimator;
    Text tutorialText;
    float waitTimerForTutorial;

    bool buttonTouchTutorial;

    public GamePlayerState_PenaltyKick()
    {

    }

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        buttonTouchTutorial = false;
        comingFromPenalties = data.IntData;
        player.Mover.SetRunning(false);
        player.Rb.velocity = Vector3.zero;
        player.manager.Ball.LastPlayerTouched = player;
        player.manager.showingPenaltyTutorial = false;
        waitTimerForTutorial = 0f;
        // Opposing team index for two teams: 0 becomes 1 and 1 becomes 0.
        int goalieTeam = (player.GetTeam() + 1) % 2;

        if (!player.manager.IsTeamIA(goalieTeam) && !player.manager.FirstPenaltyTutorial)
        {
            waitTimerForTutorial = 4f;
            player.manager.showingPenaltyTutorial = true;
            player.manager.FirstPenaltyTutorial = true;
            StartCoroutine(ShowTutorial());
            // ShowTutorial reads tutorialText only after its 1.7 s wait, by which time these lines
            // have set it.
            tutorialAnimator = player.manager.penaltyTutorial.GetComponent<Animator>();
            tutorialText = player.manager.penaltyTutorial.GetComponentInChildren<Text>();
            for (int i = 0; i < player.manager.players[goalieTeam].Length; i++)
            {
                if (player.manager.players[goalieTeam][i].PlayerInput is Input_Human)
                {
                    goalieInput = player.manager.players[goalieTeam][i].PlayerInput;
                }
            }
        }
    }

    IEnumerator ShowTutorial()
    {
        yield return new WaitForSecondsRealtime(1.7f);
        player.manager.penaltyTutorial.GetComponent<Image>().enabled = true;
        tutorialText.enabled = true;
    }

    IEnumerator HideTutorial()
    {
        yield return new WaitForSecondsRealtime(0.33f);
        player.manager.penaltyTutorial.GetComponent<Image>().enabled = false;
        // tutorialText is unset when this entry skipped the tutorial setup, so it is fetched here.
        if (tutorialText == null)
        {
            tutorialText = player.manager.penaltyTutorial.GetComponentInChildren<Text>();
        }
        tutorialText.enabled = false;
    }

    protected override void Update()
    {
        // While the wait runs, delayCounter is pinned at 1 and the base update does not run.
        if (waitTimerForTutorial > 0f)
        {
            delayCounter = 1f;
            waitTimerForTutorial -= Time.deltaTime;
        }
        else
        {
            // While the tutorial shows and the keeper's input is idle (no axis and no pass press),
            // delayCounter stays at 1.5. The first input, a missing goalieInput, or no tutorial at
            // all takes the else branch, and buttonTouchTutorial keeps it there.
            if (player.manager.showingPenaltyTutorial && !buttonTouchTutorial && goalieInput != null &&
                goalieInput.GetAxis("Horizontal") == 0f && goalieInput.GetAxis("Vertical") == 0f &&
                !goalieInput.GetButtonDown("pass"))
            {
                delayCounter = 1.5f;
            }
            else
            {
                if (player.manager.penaltyTutorial != null)
                {
                    tutorialAnimator = player.manager.penaltyTutorial.GetComponent<Animator>();
                    tutorialAnimator.SetTrigger("endtutorial");
                }
                StartCoroutine(HideTutorial());
                player.manager.showingPenaltyTutorial = false;
                buttonTouchTutorial = true;
            }
            base.Update();
        }
    }

    protected override void HumanUpdate()
    {
        if (player.PlayerInput.GetButton("shot"))
        {
            FSMData looseBall = new FSMData("shot");
            looseBall.BoolData = showBar;
            looseBall.BoolData2 = true;

            // Runs after the loose-ball state. In play-on or either goal-kick manager state, the
            // taker returns to auto for an AI team or non-human input, and to player control
            // otherwise. Any other manager state leaves the taker idle.
            looseBall.ActionData = () => {
                if ((player.manager.CurrentState is GameManagerState_PlayOn) ||
                    (player.manager.CurrentState is GameManagerState_GoalKickPrepare) ||
                    (player.manager.CurrentState is GameManagerState_GoalKick))
                {
                    if (player.manager.IsTeamIA(player.GetTeam()) || !(player.PlayerInput is Input_Human))
                        player.SetState<GamePlayerState_Auto>();
                    else
                        player.SetState<GamePlayerState_PlayerControlled>();
                }
                else
                    player.SetState<GamePlayerState_Iddle>();
            };
            player.SetState<GamePlayerState_LooseBallPenalty>(looseBall);
            EventManager.TriggerEvent("kickPenalty", EventManager.Instance.GetEventData(player, comingFromPenalties));
        }
    }

    public IEnumerator TutorialLeave()
    {
        // When run as a coroutine, this delays the base Leave by 1.5 s of real time.
        yield return new WaitForSecondsRealtime(1.5f);
        base.Leave();
    }

    public override void Leave()
    {
        base.Leave();
    }

    /// <summary>
    /// There is no wait for input: the first AI tick shoots, and afterwards the taker always goes
    /// idle whatever the manager state.
    /// </summary>
    protected override void IAUpdate()
    {
        print("IA UPDATE");
        FSMData looseBall = new FSMData("shot");
        looseBall.ActionData = () => {
            player.SetState<GamePlayerState_Iddle>();
        };


        player.SetState<GamePlayerState_LooseBallStrike>(looseBall);
        EventManager.TriggerEvent("kickPenalty", EventManager.Instance.GetEventData(player, comingFromPenalties));
    }
}
