/*
 * Resolves match events for single-player games on this machine, with no network messages. A ball
 * crossing either goal line goes through OnSideGoal, which chooses a goal kick or a corner from
 * the side and from the team that touched the ball last. It then enters the matching prepare state
 * with a target from SimpleGameManager.GoalKickPoints and a kicker from the other team. Goals
 * update the score, the HUD and the difficulty check; replays go to replayManager; throw-ins raise
 * a "lateral" event before the manager sets up the throw.
 */
using System;
using UnityEngine;

public class Game_SinglePlayerSolver : MonoBehaviour, IGameSolver
{
    public void OnSideGoal(bool right)
    {
        print("single player on goal kick");
        FSMData data = new FSMData();
        Ball ball = SimpleGameManager.Instance.Ball;

        if (ball.CurrentState is BallState_Dribbling)
        {
            ball.SetState<BallState_OutOfBounds>();
            ball.LastPlayerTouched.SetState<GamePlayerState_Auto>();
        }

        SimpleGameManager.Instance.SetState<GameManagerState_OutOfBounds>();
        int pointIndex = 0;
        int playerIndex = 0;
        float pointX = 0;
        float pointZ = 0;

        bool change = false;

        // On the right side, a team 0 touch gives a goal kick at point 0 or 1 (x +7), and a team 1
        // touch gives a corner at 2 or 3 taken by players[0][6]. On the left side, a team 0 touch
        // gives a corner at 6 or 7 taken by players[1][6], and a team 1 touch gives a goal kick at
        // 4 or 5 (x −7). The ball's z against its start z picks which point of each pair is used.
        if (right)
        {
            if (ball.LastPlayerTouched.GetTeam() == 0)
            {
                if (ball.transform.position.z > ball.InitialPosition.z)
                {
                    pointIndex = 0;
                    pointX = 7;
                }
                else
                {
                    pointIndex = 1;
                    pointX = 7;
                }
            }
            else
            {
                change = true;
                playerIndex = 6;
                if (ball.transform.position.z > ball.InitialPosition.z)
                {
                    pointIndex = 2;
                    pointX = 2.5f;
                    pointZ = 2.5f;
                }
                else
                {
                    pointIndex = 3;
                    pointX = 2.5f;
                    pointZ = -2.5f;
                }
            }
        }
        else
        {
            if (ball.LastPlayerTouched.GetTeam() == 0)
            {
                change = true;
                playerIndex = 6;
                if (ball.transform.position.z > ball.InitialPosition.z)
                {
                    pointIndex = 6;
                    pointX = -2.5f;
                    pointZ = 2.5f;
                }
                else
                {
                    pointIndex = 7;
                    pointX = -2.5f;
                    pointZ = -2.5f;
                }
            }
            else
            {
                if (ball.transform.position.z > ball.InitialPosition.z)
                {
                    pointIndex = 4;
                    pointX = -7;
                }
                else
                {
                    pointIndex = 5;
                    pointX = -7;
                }
            }
        }

        Debug.Log("goalkickpoint index " + pointIndex);

        // Example: a right exit after a team 1 touch with z above the start, where
        // GoalKickPoints[2] is (20, 0, 15), gives (22.5, 0, 17.5); y is always 0.
        data.Vector3Data = (SimpleGameManager.Instance.GoalKickPoints[pointIndex].x + pointX) * Vector3.right + (SimpleGameManager.Instance.GoalKickPoints[pointIndex].z + pointZ) * Vector3.forward;
        data.IntData = pointIndex;
        int otherTeam = (ball.LastPlayerTouched.GetTeam() + 1) % 2;
        data.GamePlayerData = SimpleGameManager.Instance.players[otherTeam][playerIndex];
        if(change)
        {
            SimpleGameManager.Instance.SetState<GameManagerState_CornerKick_Prepare>(data);
        }
        else
        {
            SimpleGameManager.Instance.SetState<GameManagerState_GoalKickPrepare>(data);
        }
    }
    public void OnCornerKick(bool right)
    {
        print("single player on corner kick");
        // Corners reuse OnSideGoal, so the restart depends only on the side and the last toucher,
        // not on which event fired.
        OnSideGoal(right);
    }

    public void OnGoal(bool right)
    {
        FSMData data = new FSMData();
        Ball ball = SimpleGameManager.Instance.Ball;
        data.GamePlayerData = ball.LastPlayerTouched;

        if (right)
        {
            data.IntData = 0;
        }
        else
        {
            data.IntData = 1;
        }

        // right keeps its value in the first half and flips in the second; each goal here adds
        // exactly one point.
        right = right == !SimpleGameManager.Instance.IsSecondTime();

        int indexTeam;
        if (right)
        {
            SimpleGameManager.Instance.Score[1]++;
            indexTeam = 0;
            if (SimpleGameManager.Instance.IsSecondTime())
            {
                indexTeam = 1;
            }

            SimpleGameManager.Instance.GetHudManager().teamScore.text = SimpleGameManager.Instance.Score[1].ToString();
        }
        else
        {
            SimpleGameManager.Instance.Score[0]++;
            indexTeam = 1;
            if (SimpleGameManager.Instance.IsSecondTime())
            {
                indexTeam = 0;
            }

            SimpleGameManager.Instance.GetHudManager().teamScore2.text = SimpleGameManager.Instance.Score[0].ToString();
        }
        // CheckDificulty receives the remapped flag, which is true when Score[1] rose.
        SimpleGameManager.Instance.CheckDificulty(right);
        if (!SimpleGameManager.Instance.IsTeamIA(indexTeam))
        {
            
        }

        SimpleGameManager.Instance.SetState<GameManagerState_Goal>(data);
    }

    public void StartReplay(Action action)
    {
        // The callback is handed to replayManager along with the replay instead of being run here.
        replayManager.Instance.StartReplay(action, true);
    }

    public void FirstTimeEnd()
    {
        SimpleGameManager.Instance.SetState<GameManagerState_FirstTimeEnd>();
    }

    public void SecondTimeEnd()
    {
        SimpleGameManager.Instance.SetState<GameManagerState_SecondTimeEnd>();
    }

    public void BallShoot(Vector3 velocity, Vector3 position, Vector3 currentGravityShoot)
    {
    }

    public void Lateral(Vector3 otherPlayerPosition)
    {
        // The event carries the team opposite the last toucher, (team + 1) % 2, and is raised
        // before SimpleGameManager sets up the throw-in.
        EventManager.TriggerEvent("lateral", EventManager.Instance.GetEventData(null, (SimpleGameManager.Instance.Ball.LastPlayerTouched.GetTeam() + 1) % 2));
        SimpleGameManager.Instance.Lateral(otherPlayerPosition);
    }
}
