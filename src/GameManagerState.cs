/*
 * Serves as the base for the match manager's states. Awake finds the SimpleGameManager among the
 * parent objects and stores it in game, which RunTime and every subclass read. RunTime is for
 * subclasses to call each frame: it advances the match clock and ends a period only once the ball
 * is away from both goals. The other virtual methods are empty hooks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;



public class GameManagerState : State
{
    protected SimpleGameManager game;
    public GameManagerState()
    {
    }

    public virtual void Awake()
    {
        game = GetComponentInParent<SimpleGameManager>();
    }

    /// <summary>
    /// Advances GameTime, scaled by TimeMultiplier, then picks a period index for GetRealTotalTime:
    /// 0 before the second half, 1 in the second half or while TimeAdd is set, and 2 or 3 in the
    /// two additional periods.
    /// </summary>
    protected void RunTime()
    {
        game.GameTime += Time.deltaTime * game.TimeMultiplier;
        int type = 0;
        if (!game.IsSecondTime())
        {
            type = 0;
        }
        else if (game.IsSecondTime() && !game.TimeAdd && !game.InFirstAditionalTime && !game.InSecondAditionalTime)
        {
            type = 1;
        }
        else if (game.TimeAdd)
        {
            type = 1;
        }
        else if (game.InFirstAditionalTime)
        {
            type = 2;
        }
        else if (game.InSecondAditionalTime)
        {
            type = 3;
        }

        if (game.GameTime < game.GetRealTotalTime(type))
        {
            game.GetHudManager().SetClock(game.GameTime);
        }
        else if (game.IsSecondTime())
        {
            // Once the period limit passes, the clock is pinned and the period end waits, frame
            // after frame, until IsBallNearGoal is false. Without TimeAdd, the second half moves
            // into additional time rather than ending.
            game.GetHudManager().SetClock(5400f);
            if (!IsBallNearGoal())
            {
                if (game.TimeAdd == false) game.AdditionalTime();
                else game.gameSolver.SecondTimeEnd();
            }
        }
        else
        {
            game.GetHudManager().SetClock(2700f);
            if (!IsBallNearGoal())
            {
                game.gameSolver.FirstTimeEnd();
            }
        }
    }

    /// <summary>
    /// Returns false when the ball is within 30 units of x = 0, or when team 0 is dribbling it at
    /// negative x or team 1 at positive x. For example, team 1 dribbling at x = -40 returns true,
    /// which holds back the period end.
    /// </summary>
    private bool IsBallNearGoal()
    {
        if (Mathf.Abs(game.Ball.transform.position.x) < 30f || 
            game.Ball.CurrentState is BallState_Dribbling &&
            ( game.Ball.Dribbler.GetTeam() == 0 && game.Ball.transform.position.x < 0f ||
            game.Ball.Dribbler.GetTeam() == 1 && game.Ball.transform.position.x > 0f)
            )
        {
            return false;
        }
        return true;
    }

    protected virtual void Update()
    {
    }

    public virtual void OnManagerTriggerEnter(Collider other)
    {
    }

    public virtual void SetControllerType(int controllerNumber)
    {
    }
}
