/*
 * Handles restarts, goals and half ends for the multiplayer side without authority. Each restart
 * first puts the shared SimpleGameManager into the out-of-bounds state. It then fills an FSMData
 * with a spot from GoalKickPoints plus an offset, the spot index and a kicker from the team
 * opposite the last toucher, and enters the next state. Goals update Score and the HUD before the
 * goal state. Replays just run their callback, and shots and lateral calls are empty.
 */
using System;
using UnityEngine;

public class Game_MultiplayerNonAuthoritySolver : MonoBehaviour, IGameSolver
{
    /// <summary>
    /// The spot index comes from the side and from whether the ball's z is above its starting z:
    /// indices 0 or 1 on the right, 4 or 5 on the left. For example, a right exit with the ball
    /// above its start picks index 0 with x plus 7.
    /// </summary>
    public void OnSideGoal(bool right)
    {
        print("MultiplayerNonAuthoritySolver side goal");
        FSMData fsmdata = new FSMData();
        SimpleGameManager.Instance.SetState<GameManagerState_OutOfBounds>(null);
        int num = 0;
        int num2 = 0;
        float num3 = 0f;
        float num4 = 0f;
        if (right)
        {
            if (SimpleGameManager.Instance.Ball.transform.position.z > SimpleGameManager.Instance.Ball.InitialPosition.z)
            {
                num = 0;
                num3 = 7f;
            }
            else
            {
                num = 1;
                num3 = 7f;
            }
        }
        else if (SimpleGameManager.Instance.Ball.transform.position.z > SimpleGameManager.Instance.Ball.InitialPosition.z)
        {
            num = 4;
            num3 = -7f;
        }
        else
        {
            num = 5;
            num3 = -7f;
        }
        // Only x and z of the point are used, so y is zero; num4 stays zero, leaving z unshifted.
        fsmdata.Vector3Data = (SimpleGameManager.Instance.GoalKickPoints[num].x + num3) * Vector3.right + (SimpleGameManager.Instance.GoalKickPoints[num].z + num4) * Vector3.forward;
        fsmdata.IntData = num;
        // Adding one modulo 2 gives the other team (0 becomes 1, 1 becomes 0), and its player at
        // index 0 kicks.
        int num5 = (SimpleGameManager.Instance.Ball.LastPlayerTouched.GetTeam() + 1) % 2;
        fsmdata.GamePlayerData = SimpleGameManager.Instance.players[num5][num2];
        SimpleGameManager.Instance.SetState<GameManagerState_GoalKickPrepare>(fsmdata);
    }

    /// <summary>
    /// A right exit always gives a corner at index 2 or 3. A left exit gives one only when team 0
    /// touched last, at index 6 or 7. Each spot moves 2.5 on x and on z, with the z sign following
    /// the ball's side of its start.
    /// </summary>
    public void OnCornerKick(bool right)
    {
        print("MultiplayerNonAuthoritySolver on corner kick");
        FSMData fsmdata = new FSMData();
        SimpleGameManager.Instance.SetState<GameManagerState_OutOfBounds>(null);
        int num = 0;
        int num2 = 0;
        float num3 = 0f;
        float num4 = 0f;
        bool flag = false;
        if (right)
        {
            print("corner 0");
            flag = true;
            num2 = 6;
            if (SimpleGameManager.Instance.Ball.transform.position.z > SimpleGameManager.Instance.Ball.InitialPosition.z)
            {
                num = 2;
                num3 = 2.5f;
                num4 = 2.5f;
            }
            else
            {
                num = 3;
                num3 = 2.5f;
                num4 = -2.5f;
            }
        }
        else if (SimpleGameManager.Instance.Ball.LastPlayerTouched.GetTeam() == 0)
        {
            print("corner 1");
            flag = true;
            num2 = 6;
            if (SimpleGameManager.Instance.Ball.transform.position.z > SimpleGameManager.Instance.Ball.InitialPosition.z)
            {
                num = 6;
                num3 = -2.5f;
                num4 = 2.5f;
            }
            else
            {
                num = 7;
                num3 = -2.5f;
                num4 = -2.5f;
            }
        }
        fsmdata.Vector3Data = (SimpleGameManager.Instance.GoalKickPoints[num].x + num3) * Vector3.right + (SimpleGameManager.Instance.GoalKickPoints[num].z + num4) * Vector3.forward;
        fsmdata.IntData = num;
        int num5 = (SimpleGameManager.Instance.Ball.LastPlayerTouched.GetTeam() + 1) % 2;
        // The kicker is player 6 of the other team. If neither branch ran, flag is false and the
        // game stays out of bounds.
        fsmdata.GamePlayerData = SimpleGameManager.Instance.players[num5][num2];
        if (flag)
        {
            SimpleGameManager.Instance.SetState<GameManagerState_CornerKick_Prepare>(fsmdata);
        }
    }

    public void OnGoal(bool right)
    {
        print("MultiplayerNonAuthoritySolver OnGoal");
        FSMData fsmdata = new FSMData();
        fsmdata.GamePlayerData = SimpleGameManager.Instance.Ball.LastPlayerTouched;
        if (right)
        {
            // IntData keeps the raw side, set before right is remapped.
            fsmdata.IntData = 0;
        }
        else
        {
            fsmdata.IntData = 1;
        }
        // The side flips only in the second half: a right goal then yields false and scores for
        // team 0.
        right = (right == !SimpleGameManager.Instance.IsSecondTime());
        if (right)
        {
            // A ball on the double area adds a second point.
            if (SimpleGameManager.Instance.Ball.OnDoubleArea)
            {
                SimpleGameManager.Instance.Score[1]++;
            }
            SimpleGameManager.Instance.Score[1]++;
            // Team 1's score shows in teamScore, team 0's in teamScore2.
            SimpleGameManager.Instance.GetHudManager().teamScore.text = SimpleGameManager.Instance.Score[1].ToString();
        }
        else
        {
            if (SimpleGameManager.Instance.Ball.OnDoubleArea)
            {
                SimpleGameManager.Instance.Score[0]++;
            }
            SimpleGameManager.Instance.Score[0]++;
            SimpleGameManager.Instance.GetHudManager().teamScore2.text = SimpleGameManager.Instance.Score[0].ToString();
        }
        SimpleGameManager.Instance.SetState<GameManagerState_Goal>(fsmdata);
    }

    /// <summary>
    /// No replay plays; the callback runs at once.
    /// </summary>
    public void StartReplay(Action action)
    {
        print("MultiplayerNonAuthoritySolver StartReplay");
        if (action != null)
        {
            action();
        }
    }

    /// <summary>
    /// The clock holds at the end of the half until the side with authority ends it.
    /// </summary>
    public void FirstTimeEnd()
    {
        SimpleGameManager.Instance.GameTime -= Time.deltaTime * SimpleGameManager.Instance.TimeMultiplier;
    }

    /// <summary>
    /// Like FirstTimeEnd, each call lowers GameTime by deltaTime times TimeMultiplier.
    /// </summary>
    public void SecondTimeEnd()
    {
        SimpleGameManager.Instance.GameTime -= Time.deltaTime * SimpleGameManager.Instance.TimeMultiplier;
    }

    public void BallShoot(Vector3 velocity, Vector3 position, Vector3 currentGravityShoot)
    {
    }

    public void Lateral(Vector3 otherPlayerPosition)
    {
    }
}
