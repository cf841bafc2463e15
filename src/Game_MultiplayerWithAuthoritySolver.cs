/*
 * Resolves match events on the multiplayer side that holds authority: the ball crossing a goal
 * line, corners, goals, half ends, shots and throw-ins. The goal-line and corner handlers first
 * take a dribbled ball out of play and put the manager in its out-of-bounds state. They then pick
 * a restart point from SimpleGameManager.GoalKickPoints and a kicker from the team that did not
 * touch the ball last, and pass both in an FSMData to a prepare state. Half ends, shots and
 * throw-ins change local state and also broadcast an event code through multiplayerApp so
 * connected clients follow.
 */
using UnityEngine;
using System;

public class Game_MultiplayerWithAuthoritySolver : MonoBehaviour, IGameSolver
{
    public void OnSideGoal(bool right)
    {
        print("MultiplayerWithAuthoritySolver on goal kick");
        FSMData data = new FSMData();

        // Only a dribbled ball is forced out of bounds here, and its last toucher returns to
        // automatic control; a ball in any other state keeps its state.
        if (SimpleGameManager.Instance.Ball.CurrentState is BallState_Dribbling)
        {
            SimpleGameManager.Instance.Ball.SetState<BallState_OutOfBounds>();
            SimpleGameManager.Instance.Ball.LastPlayerTouched.SetState<GamePlayerState_Auto>();
        }

        SimpleGameManager.Instance.SetState<GameManagerState_OutOfBounds>();
        int pointIndex = 0;
        int playerIndex = 0;
        float pointX = 0;
        float pointZ = 0;
        // The side and the ball's z compared with its starting z pick the point. The right side
        // gives index 0 or 1 with an x offset of +7, and the left side gives 4 or 5 with −7;
        // pointZ stays 0.
        if(right)
        {
            if (SimpleGameManager.Instance.Ball.transform.position.z > SimpleGameManager.Instance.Ball.InitialPosition.z)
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
            if (SimpleGameManager.Instance.Ball.transform.position.z > SimpleGameManager.Instance.Ball.InitialPosition.z)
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

        // Only x and z are combined, so the target's y is always 0. Example: if GoalKickPoints[1]
        // is (30, 1, -10) on the right side, the target is (37, 0, -10).
        data.Vector3Data = (SimpleGameManager.Instance.GoalKickPoints[pointIndex].x + pointX) * Vector3.right + (SimpleGameManager.Instance.GoalKickPoints[pointIndex].z + pointZ) * Vector3.forward;
        data.IntData = pointIndex;
        // otherTeam maps 0 to 1 and 1 to 0, so the kicker is players[otherTeam][0], from the side
        // that did not touch the ball last.
        int otherTeam = (SimpleGameManager.Instance.Ball.LastPlayerTouched.GetTeam() + 1) % 2;
        data.GamePlayerData = SimpleGameManager.Instance.players[otherTeam][playerIndex];
        SimpleGameManager.Instance.SetState<GameManagerState_GoalKickPrepare>(data);
    }

    public void OnCornerKick(bool right)
    {
        print("MultiplayerWithAuthoritySolver on corner kick");
        FSMData data = new FSMData();

        if (SimpleGameManager.Instance.Ball.CurrentState is BallState_Dribbling)
        {
            SimpleGameManager.Instance.Ball.SetState<BallState_OutOfBounds>();
            SimpleGameManager.Instance.Ball.LastPlayerTouched.SetState<GamePlayerState_Auto>();
        }

        SimpleGameManager.Instance.SetState<GameManagerState_OutOfBounds>();
        int pointIndex = 0;
        int playerIndex = 0;
        float pointX = 0;
        float pointZ = 0;
        bool doSomething = false;
        // Right-side corners always go ahead with player 6; left-side corners go ahead only when
        // team 0 touched the ball last. Example: on the right with the ball's z above its start,
        // pointIndex is 2 and the target is GoalKickPoints[2] plus (2.5, 0, 2.5).
        if (right)
        {
            print("corner 0");
            doSomething = true;
            playerIndex = 6;
            if (SimpleGameManager.Instance.Ball.transform.position.z > SimpleGameManager.Instance.Ball.InitialPosition.z)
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
        else
        {
            if (SimpleGameManager.Instance.Ball.LastPlayerTouched.GetTeam() == 0)
            {
                print("corner 1");
                doSomething = true;
                playerIndex = 6;
                if (SimpleGameManager.Instance.Ball.transform.position.z > SimpleGameManager.Instance.Ball.InitialPosition.z)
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
        }
 
        data.Vector3Data = (SimpleGameManager.Instance.GoalKickPoints[pointIndex].x + pointX) * Vector3.right + (SimpleGameManager.Instance.GoalKickPoints[pointIndex].z + pointZ) * Vector3.forward;
        data.IntData = pointIndex;
        int otherTeam = (SimpleGameManager.Instance.Ball.LastPlayerTouched.GetTeam() + 1) % 2;
        data.GamePlayerData = SimpleGameManager.Instance.players[otherTeam][playerIndex];
        // When doSomething is false no prepare state is entered, so the manager stays in
        // GameManagerState_OutOfBounds.
        if (doSomething)
        {
            SimpleGameManager.Instance.SetState<GameManagerState_CornerKick_Prepare>(data);
        }
    }

    public void OnGoal(bool right)
    {
        print("MultiplayerWithAuthoritySolver OnGoal");
        FSMData data = new FSMData();
        data.GamePlayerData = SimpleGameManager.Instance.Ball.LastPlayerTouched;

        // IntData keeps the goal side as given (right is 0, left is 1), before the flag is
        // remapped below.
        if (right)
        {
            data.IntData = 0;
        }
        else
        {
            data.IntData = 1;
        }
        // right keeps its value in the first half and is inverted in the second half, so the same
        // goal mouth credits the other score slot after the break. Example: right true in the
        // second half becomes false and raises Score[0].
        right = right == !SimpleGameManager.Instance.IsSecondTime();
        int indexTeam;
        if (right)
        {
            // A goal scored while Ball.OnDoubleArea is set adds one more point, so the slot rises
            // by two before the HUD text is refreshed.
            if (SimpleGameManager.Instance.Ball.OnDoubleArea)
            {
                SimpleGameManager.Instance.Score[1]++;
            }

            SimpleGameManager.Instance.Score[1]++;
            indexTeam = 0;
            if(SimpleGameManager.Instance.IsSecondTime())
            {
                indexTeam = 1;
            }

            SimpleGameManager.Instance.GetHudManager().teamScore.text = SimpleGameManager.Instance.Score[1].ToString();
        }
        else
        {
            if (SimpleGameManager.Instance.Ball.OnDoubleArea)
            {
                SimpleGameManager.Instance.Score[0]++;
            }

            SimpleGameManager.Instance.Score[0]++;
            indexTeam = 1;
            if (SimpleGameManager.Instance.IsSecondTime())
            {
                indexTeam = 0;
            }

            SimpleGameManager.Instance.GetHudManager().teamScore2.text = SimpleGameManager.Instance.Score[0].ToString();
        }

        SimpleGameManager.Instance.SetState<GameManagerState_Goal>(data);
    }

    public void StartReplay(Action action)
    {
        print("MultiplayerWithAuthoritySolver StartReplay");
        // No replay is played here; a given callback runs at once, so the caller's continuation
        // still happens.
        if (action != null)
        {
            action();
        }
    }     

    public void FirstTimeEnd()
    {
        // The local state changes before NetworkGameFSM.FIRST_TIME is broadcast under
        // IN_GAME_EVENT; SecondTimeEnd keeps the same order.
        SimpleGameManager.Instance.SetState<GameManagerState_FirstTimeEnd>();
        SimpleGameManager.Instance.multiplayerApp.BroadCastMessageToConnectedClients(SystemEventCodes.IN_GAME_EVENT, NetworkGameFSM.FIRST_TIME);
    }

    public void SecondTimeEnd()
    {
        SimpleGameManager.Instance.SetState<GameManagerState_SecondTimeEnd>();
        SimpleGameManager.Instance.multiplayerApp.BroadCastMessageToConnectedClients(SystemEventCodes.IN_GAME_EVENT, NetworkGameFSM.SECOND_TIME);
    }

    public void BallShoot(Vector3 velocity, Vector3 position, Vector3 currentGravityShoot)
    {
        // The SHOOT payload is laid out as velocity, position, gravity, and receivers read the
        // three vectors in that order.
        var eventData = new Vector3[3];
        eventData[0] = velocity;
        eventData[1] = position;
        eventData[2] = currentGravityShoot;

        SimpleGameManager.Instance.Ball.SetState<BallState_Loose_Remote>();
        SimpleGameManager.Instance.multiplayerApp.BroadCastMessageToConnectedClients(SystemEventCodes.SHOOT, eventData);
    }

    public void Lateral(Vector3 otherPlayerPosition)
    {
        Vector3 vector = otherPlayerPosition;
        // Each coordinate is rounded to one decimal before it is sent as text: 3.456 becomes
        // 34.56, then 35, then 3.5. The message takes the form THROW_IN;x_y_z.
        float x = Mathf.Round(vector.x * 10f) / 10f;
        float y = Mathf.Round(vector.y * 10f) / 10f;
        float z = Mathf.Round(vector.z * 10f) / 10f;

        string msg = NetworkGameFSM.THROW_IN + ";" + x.ToString() + "_" + y.ToString() + "_" + z.ToString();
        SimpleGameManager.Instance.multiplayerApp.BroadCastMessageToConnectedClients(SystemEventCodes.IN_GAME_EVENT, msg);
        SimpleGameManager.Instance.SetSolver(false);
        // Both calls use the last toucher's team: that team goes to its defensive waypoints and is
        // forced into defense.
        SimpleGameManager.Instance.SendTeamToDefWaypoints(SimpleGameManager.Instance.Ball.LastPlayerTouched.GetTeam());
        SimpleGameManager.Instance.ForceTeamDefense(SimpleGameManager.Instance.Ball.LastPlayerTouched.GetTeam());
        // This side sets the throw-in up too, as it does a corner or goal kick it sends.
        SimpleGameManager.Instance.Lateral(otherPlayerPosition);
    }
}
