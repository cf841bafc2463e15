/*
 * Plays out a goal. Enter fades the HUD out, sets the conceding goalkeeper's reaction, fires the
 * goal event and puts the scoring team into cheer states, then Update runs two timed phases. After
 * showTime it stops any replay recording and plays video 1; after a further CHEER_TIME it either
 * restarts play at the centre or, when replayManager.Instance exists, fades into a replay whose
 * end triggers the same kick-off.
 */
using UnityEngine;

using System.Collections;
using DG.Tweening;
public class GameManagerState_Goal : GameManagerState
{
	public float CHEER_TIME = 2.0f;
	public float showTime = 1.7f;
		
	private float timeCounter;
	/// <summary>
	/// Team index taken from the FSM data; the kick-off later uses both it and its opposite.
	/// </summary>
	private int teamGoal;
	
	public VideoPlayerInstance vid;
	
	bool show;

    private bool goalActionEjecuted = false;

    public CanvasGroup Hud;

    public float hudFadeInTime;

    public float hudFadeOutTime;

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);

        Hud.DOFade(0f, hudFadeOutTime);

        game.Ball.SetState<BallState_OutOfBounds>(null);
        timeCounter = showTime;

        GamePlayer scorer = data.GamePlayerData;
        teamGoal = data.IntData;

        GamePlayer[] players = game.GetPlayers(data.IntData);

        vid = game.GetVideoInstance;

        if (vid == null)
        {
            Debug.LogError("no hay componente de video player");
        }

        int playerCount = players.Length;
        // The goalkeeper is index 0 of the team other than the one in data.IntData.
        GamePlayer goalkeeper = game.GetPlayers(data.IntData == 1 ? 0 : 1)[0];

        Animator goalkeeperAnimator = goalkeeper.AnimationDemo.Animator;

        // A keeper already in a state tagged Save only gets the Defeat trigger and keeps its
        // current player state.
        if (goalkeeperAnimator.GetCurrentAnimatorStateInfo(0).IsTag("Save"))
        {
            goalkeeperAnimator.SetTrigger("Defeat");
        }
        else
        {
            // The integer overload of Random.Range excludes 5, so values 3 and 4 both reach the
            // default and Dismissing is chosen two times in five.
            switch (Random.Range(0, 5))
            {
                case 0:
                    goalkeeper.AnimationDemo.Animator.CrossFade("Defeat", 0);
                    break;
                case 1:
                    goalkeeper.AnimationDemo.Animator.CrossFade("Disappointed", 0);
                    break;
                case 2:
                    goalkeeper.AnimationDemo.Animator.CrossFade("Yelling", 0);
                    break;
                default:
                    goalkeeper.AnimationDemo.Animator.CrossFade("Dismissing", 0);
                    break;
            }

            FSMData dataKeeper = new FSMData();
            dataKeeper.StringData = "defeat";
            // When the wait animation ends, this action moves the keeper to GamePlayerState_Auto.
            dataKeeper.ActionData = () =>
            {
                goalkeeper.SetState<GamePlayerState_Auto>();
            };
            goalkeeper.Rb.velocity = Vector3.zero;
            goalkeeper.SetState<GamePlayerState_WaitAnimation>(dataKeeper);
        }

        int tgoal = 1;

        // tgoal depends only on which side of x = 0 the ball is: positive x gives 0, otherwise 1.
        if (game.Ball.transform.position.x > 0)
        {
            tgoal = 0;
        }
        
        EventManager.TriggerEvent("goal", EventManager.Instance.GetEventData(data.GamePlayerData, tgoal));
        

        for (int i = 0; i < playerCount; i++)
        {
            FSMData d = new FSMData();
            GamePlayer p = players[i];
            // Horizontal velocity is dropped but vertical is kept, so airborne players still fall.
            p.Rb.velocity = p.Rb.velocity.y * Vector3.up;

            if (players[i] != scorer)
            {
                p.AnimationDemo.ForceAnimation("Rallying 0");
                p.Rb.velocity = Vector3.zero;
                d.StringData = "cheer";
                p.SetState<GamePlayerState_WaitAnimation>(d);
                continue;
            }

            p.SetState<GamePlayerState_GoalCheer>();
        }

        show = false;
        goalActionEjecuted = false;

    }

    protected override void Update()
    {
        base.Update();

        timeCounter -= Time.deltaTime;

        if (!show)
        {
            if (timeCounter < 0.0f)
            {
                // With the default values the replay or kick-off starts 1.7 + 2.0 = 3.7 seconds
                // after entry.
                timeCounter = CHEER_TIME;

				if(replayManager.Instance != null)
				{
					replayManager.Instance.StopRecord();
				}
				
				vid.PlayVideo(1);
				
				show = true;
			}
		}
        else if (timeCounter < 0.0f && !goalActionEjecuted)
        {

            if (replayManager.Instance == null)
            {
                MiddleKickOff();
            }
            else
            {
                StartCoroutine(delayReplay());
            }

            // Set once the action has started, so it runs only once per goal.
            goalActionEjecuted = true;
        }

    }


    public void MiddleKickOff()
    {
        StartCoroutine(DelayMiddleKickOff());
    }


    IEnumerator DelayMiddleKickOff()
    {
        // A zero wait still resumes on a later frame rather than at once.
        yield return new WaitForSeconds(0);
        game.MiddleKickOff (teamGoal);

        yield return new WaitForSeconds(1f);
        // The kick-off event names the team opposite teamGoal; for teamGoal 1 that is 0.
        EventManager.TriggerEvent ("kickOff", EventManager.Instance.GetEventData (null, (teamGoal+1)%2));
        game.GetVideoInstance.PlayVideo (0);

        yield return new WaitForSeconds (1.25f);
        game.MiddleKickOffPartTwo (teamGoal);
    }

    IEnumerator delayReplay()
    {
        Fade.Instance.Speed = 1f;
        Fade.Instance.StayCounter = 0.5f;
        Fade.Instance.Activate(()=>{
            // The replay's completion callback runs MiddleKickOff, so both paths end in the same
            // kick-off sequence.
            SimpleGameManager.Instance.gameSolver.StartReplay(()=>{MiddleKickOff();});

        },true);
        yield return new WaitForSeconds(0);
    }


	public override void Leave()
	{
        base.Leave ();

        Hud.DOFade(1f, hudFadeInTime);

        game.GetHudManager ().clearInfo ();


    }
}
