/*
 * Coordinates the computer-controlled side of a match from one component stored in Instance. Each
 * frame while active, it runs the current behaviour delegate, which GoDribbling and GoBallLoose
 * replace, and then CheckToPress, which may send the nearest free defender to chase the dribbler.
 * The dribbling behaviours rerun once per doubleCheckTime: they sort all players by x, locate the
 * dribbler near the front, and let FindChaserNHelper assign a chaser from the defending team and a
 * helper from the attacking team. The chaser field is shared by these paths and is cleared by
 * GoDribbling or through Chaser.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IAManager : MonoBehaviour
{
    public static IAManager Instance;

    /// <summary>
    /// The sorted player list is searched in two rounds, first up to firstIndex and then up to
    /// lastIndex, so it must hold at least lastIndex players.
    /// </summary>
    [Range(0,11)] public int firstIndex = 1;
    [Range(1, 12)] public int lastIndex = 6;

    public int currentTeamPosesion; // 0-left 1-right, player at 0 is attacking to 1
    public int currentTeamDefending; // 0-left 1-right, player at 0 is attacking to 1

    private GamePlayer chaser;
    private float changeTeamCounter;

    public float zChaseDistanse = 20;      //Max distance in Z axe to alow a chaser

    Ball ball;
    Action currentBehavior;
    private float currentBehaviorTime = 1.0f;
    float counter;
    /// <summary>
    /// Seconds between re-evaluations of the dribbling and loose-ball behaviours.
    /// </summary>
    private float doubleCheckTime = 1.0f;
    private float atkCounter;
    public bool active;


    public SimpleGameManager manager;

    /// <summary>
    /// The defending side's goal lead, set in GoDribbling. While it is above zero, CheckToPress
    /// sends no chaser.
    /// </summary>
    private int goalVariation;

    /// <summary>
    /// Lets the alonePlayer event fire at most once per dribble; GoDribbling clears it.
    /// </summary>
    private bool aloneCheck;

    /// <summary>
    /// The frame in which FindChaserNHelper last chose a chaser, so it assigns at most one per
    /// frame.
    /// </summary>
    private int chaserFrame = -1;

    public GamePlayer Chaser { get { return chaser; } set { chaser = value; } }

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start () {
        ball = FindObjectOfType<Ball>();
        // Starts with an empty behaviour, and tutorials begin inactive until Active is set.
        currentBehavior = () => { };
        active = true;
        if (SimpleGameManager.Instance.tutorial)
            active = false;
    }

    // Update is called once per frame
    void Update ()
    {
        if (active)
        {
            currentBehavior();
            CheckToPress();
        }
    }

    public bool Active { set { active = value; } }

    // I check if there is any unemploid and i pass to find the nearest player mating him into a auto defense state
    private void CheckToPress()
    {
        if (chaser == null)
        {
            // Pressing starts only with the ball within 38 of z = 0, someone dribbling, and the
            // defending side not ahead.
            if (Mathf.Abs(manager.Ball.transform.position.z) < 38f && manager.Ball.Dribbler != null && goalVariation <= 0)
            {
                // Sign test on the attacking side's CourtSide s, passing when (x - 20s) * s < 0.
                // With s = 1, x = 10 gives -10 and passes while x = 25 gives 5 and fails; with s =
                // -1, x = -10 gives -10 and passes.
                if ((manager.Ball.transform.position.x - 20 * manager.players[currentTeamPosesion][0].CourtSide) * manager.players[currentTeamPosesion][0].CourtSide < 0)
                {
                    // The only case skipped is a dribbler with Iidd 0 who is in the goalkeeper
                    // grabbing state.
                    if (manager.Ball.Dribbler.Iidd!=0 || !(manager.Ball.Dribbler.CurrentState is GamePlayerState_GoalKeeperGrabbing))
                        FindChaser(currentTeamDefending);
                }
            }
        }
        changeTeamCounter += Time.deltaTime;
    }

    private void FindChaser(int currentTeamDefending)
    {
        List<GamePlayer> sortedPlayerList = new List<GamePlayer>();
        manager.GetClosetPlayersToPoint(manager.Ball.transform.position, currentTeamDefending, manager.players[currentTeamDefending][0].CourtSide == 1, 0.0f, float.MaxValue, ref sortedPlayerList); 
        Vector3 ballPosition = manager.Ball.transform.position;
        sortedPlayerList.Sort((a, b) => (a.transform.position - ballPosition).sqrMagnitude.CompareTo((b.transform.position - ballPosition).sqrMagnitude));
        // Sorted nearest-first and walked from the front, so the nearest eligible defender is picked.
        for (int i = 0; i < sortedPlayerList.Count; i++)
        {
            // Players with Iidd 0, and anyone not in auto defence, are passed over. If nobody
            // qualifies, chaser stays null and the check repeats next frame.
            if (sortedPlayerList[i].CurrentState as GamePlayerState_AutoDefense != null && sortedPlayerList[i].Iidd != 0)
            {
                chaser = sortedPlayerList[i];
                // The chaser is told whom to follow through GamePlayerData, with both bool flags
                // set; FindChaserNHelper sets only the first.
                FSMData data = new FSMData();
                data.GamePlayerData = ball.Dribbler;
                data.BoolData = true;
                data.BoolData2 = true;
                sortedPlayerList[i].SetState<GamePlayerState_Chase>(data);
                break;
            }
        }
    }

    //start for dribbling with only one player
    public void GoDribbling(int teamPosetion)
    {

        // With iaManagerDefense off, the behaviour becomes empty and no per-dribble state is
        // reset.
        if (manager.iaManagerDefense)
        {
            chaser = null;
            aloneCheck = false;
            // Seeding the countdown delays the first evaluation by one interval.
            atkCounter = doubleCheckTime;
            goalVariation = 0;
            if (teamPosetion == 0)
                currentBehavior = OnDribblingLeftTeam;
            else
                currentBehavior = OnDribblingRightTeam;
            changeTeamCounter = 0;
            currentTeamPosesion = teamPosetion;
            currentTeamDefending = (teamPosetion + 1) % 2;
            // The lead is computed only when the defending side is AI. Otherwise it stays 0 and
            // pressing is allowed.
            if (manager.IsTeamIA(currentTeamDefending))
                // Score[1] holds the home side's goals, team 0 in the first half and team 1 in the second,
                // so this is the defending side's lead.
                goalVariation = manager.IsSecondTime() ? manager.Score[currentTeamDefending] - manager.Score[currentTeamPosesion] : manager.Score[currentTeamPosesion] - manager.Score[currentTeamDefending];
        }
        else
        {
            currentBehavior = () => { };
        }
    }

    private void OnDribblingLeftTeam()
    {
        atkCounter -= Time.deltaTime;
        if (atkCounter < 0)
        {
            atkCounter = doubleCheckTime;
            // Sorted by descending x for team 0's dribble, so index 0 is the player furthest along
            // positive x, and team 1 supplies the chaser.
            List<GamePlayer> sortedPlayerList = GetSortedPlayerList(false);
        
            int ballPos = -1;
            // A search starts only when the dribbler is among the first firstIndex slots;
            // otherwise this round does nothing.
            for (int i = 0; i < firstIndex; i++)
            {
                if (ball.Dribbler == sortedPlayerList[i])
                    ballPos = i;
            }
            bool check = false;
            if (ballPos != -1) // Miss check
            {
                Debug.Log("ballpos " + ballPos);
                // Searches from the slot after the dribbler. If no chaser and helper pair is
                // settled, the search repeats with lastIndex as the end.
                check = FindChaserNHelper(sortedPlayerList, ballPos + 1, 1, firstIndex);
                if (!check)
                {
                    for (int i = firstIndex; i < lastIndex; i++)
                    {
                        if (ball.Dribbler == sortedPlayerList[i])
                            ballPos = i;
                    }
                    check = FindChaserNHelper(sortedPlayerList, ballPos + 1, 1, lastIndex);
                }
            }
        }
    }

    /// <summary>
    /// Insertion sort over both teams that leaves out players with Iidd 0: true gives ascending x
    /// and false gives descending x. For example, with x = 3, 1, 2 and true: [3], then 1 finds
    /// nothing smaller and goes first, giving [1, 3], then 2 lands after 1, giving [1, 2, 3].
    /// </summary>
    public List<GamePlayer> GetSortedPlayerList(bool left2Right)
    {
        List<GamePlayer> sortedPlayerList = new List<GamePlayer>();
        for (int t = 0; t < 2; t++)
        {
            foreach (GamePlayer player in manager.players[t])
            {
                if (player.Iidd != 0)
                {
                    bool notadded = true;
                    for (int i = sortedPlayerList.Count - 1; i >= 0; i--)
                    {
                        if (left2Right)
                        {
                            if (player.transform.position.x > sortedPlayerList[i].transform.position.x)
                            {
                                sortedPlayerList.Insert(i + 1, player);
                                notadded = false;
                                break;
                            }
                        }
                        else
                        {
                            if (player.transform.position.x < sortedPlayerList[i].transform.position.x)
                            {
                                sortedPlayerList.Insert(i + 1, player);
                                notadded = false;
                                break;
                            }
                        }
                    }
                    if (notadded)
                        sortedPlayerList.Insert(0, player);
                }
            }
        }
        return sortedPlayerList;
    }

    // For debug
    public void UpdateTeamPosetion(int lastTeamDebug)
    {
        currentTeamPosesion = lastTeamDebug;
        currentTeamDefending = (lastTeamDebug + 1) % 2;
    }

    /// <summary>
    /// Returns team 0's player with the largest x; on a tie, the earlier player is kept.
    /// </summary>
    private GamePlayer GetRightestPlayer()
    {
        GamePlayer pointer = manager.players[0][0];
        foreach (GamePlayer player in manager.players[0])
        {
            if (player.transform.position.x > pointer.transform.position.x)
                pointer = player;
        }
        return pointer;
    }

    /// <summary>
    /// Returns team 1's player with the smallest x.
    /// </summary>
    private GamePlayer GetLeftestPlayer()
    {
        GamePlayer pointer = manager.players[1][0];
        foreach (GamePlayer player in manager.players[1])
        {
            if (player.transform.position.x < pointer.transform.position.x)
                pointer = player;
        }
        return pointer;
    }
    
    //To ensure somewhat recovery
    private GamePlayer GetLeftTeamAttackHelp()
    {
        // Seeded with the team's first player, who therefore can never be returned. Null means no
        // non-dribbling auto-attacker lies further along x than that player.
        GamePlayer pointer = manager.players[0][0];
        foreach (GamePlayer player in manager.players[0])
        {
            if (player != ball.Dribbler && player.CurrentState as GamePlayerState_AutoAttack!=null)
            {
                if (pointer.transform.position.x < player.transform.position.x)
                    pointer = player;
            }
        }
        if (pointer != manager.players[0][0])
            return pointer;
        return null;
    }
    //To ensure somewhat recovery
    private GamePlayer GetRightTeamAttackHelp()
    {
        // Mirrors the team 0 version, with the smaller x winning and team 1's first player as the
        // seed.
        GamePlayer pointer = manager.players[1][0];
        foreach (GamePlayer player in manager.players[1])
        {
            if (player != ball.Dribbler && player.CurrentState as GamePlayerState_AutoAttack != null)
            {
                if (pointer.transform.position.x > player.transform.position.x)
                    pointer = player;
            }
        }
        if (pointer != manager.players[1][0])
            return pointer;
        return null;
    }

    private void OnDribblingRightTeam()
    {
        atkCounter -= Time.deltaTime;
        if (atkCounter < 0)
        {
            atkCounter = doubleCheckTime;
            // Sorted by ascending x for team 1's dribble, with team 0 supplying the chaser.
            List<GamePlayer> sortedPlayerList = GetSortedPlayerList(true);

            int ballPos = -1;
            for (int i = 0; i < firstIndex; i++)
            {
                if (ball.Dribbler == sortedPlayerList[i])
                    ballPos = i;
            }
            bool check = false;
            if (ballPos != -1) // Miss check
            {
                check = FindChaserNHelper(sortedPlayerList, ballPos + 1, 0, firstIndex);
                if (!check)
                {
                    for (int i = firstIndex; i < lastIndex; i++)
                    {
                        if (ball.Dribbler == sortedPlayerList[i])
                            ballPos = i;
                    }
                    check = FindChaserNHelper(sortedPlayerList, ballPos + 1, 0, lastIndex);
                }
            }
        }
    }

    /// <summary>
    /// Puts the first auto-defending player of the given team, before endIndex, into the block
    /// state against the dribbler.
    /// </summary>
    private void FindBlocker(List<GamePlayer> list, int endIndex, int team)
    {
        bool check = false;
        for (int i = 0; !check && i < endIndex; i++)
        {
            if (list[i].GetTeam() == team)
            {
                if (list[i].CurrentState as GamePlayerState_AutoDefense!=null)
                {
                    check = true;
                    FSMData data = new FSMData();
                    data.GamePlayerData = ball.Dribbler;
                    list[i].SetState<GamePlayerState_AutoDefenseBlock>(data);
                }
            }
        }
    }

    private bool FindChaserNHelper(List<GamePlayer> list, int startIndex, int chaserTeam, int maxindex)
    {
        // Starts as found if a chaser was already assigned this frame, which blocks a second one.
        bool check = chaserFrame == Time.frameCount;
        bool check2 = false;
        
        if (!aloneCheck)
        {
            // Fires when the front player is the dribbler, the next player is an opponent, and
            // they are more than 5 apart on x. The list must hold at least two players.
            if (list[0] == ball.Dribbler && list[0].GetTeam() != list[1].GetTeam()) 
            {
                if (Mathf.Abs(list[0].transform.position.x - list[1].transform.position.x) > 5)
                {
                    aloneCheck = true;
                    EventManager.TriggerEvent("alonePlayer", null);
                }
            }
        }

        for (;startIndex < maxindex; startIndex++)
        {
            // On difficulty 0 no chaser is chosen here. Otherwise, the first defender of
            // chaserTeam in auto defence within zChaseDistanse of the ball on z is chosen. In the
            // range's last slot, any distance is accepted.
            if ((int)Singleton<matchData>.Instance.difficulty != 0 && !check)
            {
                if (list[startIndex].GetTeam() == chaserTeam && list[startIndex].IsDefender && list[startIndex].CurrentState as GamePlayerState_AutoDefense!= null)
                {
                    if(startIndex == maxindex-1 || Mathf.Abs(list[startIndex].transform.position.z - ball.transform.position.z) < zChaseDistanse)
                    {
                        chaser = list[startIndex];
                        check = true;
                        chaserFrame = Time.frameCount;
                        FSMData data = new FSMData();
                        data.GamePlayerData = ball.Dribbler;
                        data.BoolData = true;
                        list[startIndex].SetState<GamePlayerState_Chase>(data);
                    }
                }
            }
            // The first attacker of the dribbling side counts as the helper, either because they
            // are already helping or after being switched from auto attack to help attack.
            if (!check2 && list[startIndex].GetTeam() == (chaserTeam + 1) % 2 && !list[startIndex].IsDefender)
            {
                if (list[startIndex].CurrentState as GamePlayerState_HelpAtack != null)
                    check2 = true;
                else if (list[startIndex].CurrentState as GamePlayerState_AutoAttack != null && !list[startIndex].IsDefender)
                {
                    check2 = true;
                    list[startIndex].SetState<GamePlayerState_HelpAtack>();
                }
            }
        }
        // Only the helper search continues past maxindex, up to the end of the list.
        for (int maxelements = list.Count; !check2 && startIndex < maxelements; startIndex++)
        {
            if (list[startIndex].GetTeam() == (chaserTeam + 1) % 2  && !list[startIndex].IsDefender)
            {
                if (list[startIndex].CurrentState as GamePlayerState_HelpAtack != null)
                    check2 = true;
                else if (list[startIndex].CurrentState as GamePlayerState_AutoAttack != null)
                {
                    check2 = true;
                    list[startIndex].SetState<GamePlayerState_HelpAtack>();
                }
            }
        }
        // True only when both a chaser and a helper were settled.
        return check && check2;
    }

    public void GoBallLoose()
    {
        // The first check comes after one interval.
        counter = doubleCheckTime;
        currentBehavior = OnLooseBall;
    }

    private void OnLooseBall()
    {
        if (counter < 0)
        {
            GoBallLooseAttack();
            GoBallLooseDefense();
            counter = doubleCheckTime;
        }
        counter -= Time.deltaTime;
    }

    private void GoBallLooseDefense()
    {
        // Sends the defending side's player closest to the ball to go to it, with 20 as float data
        // and running. This happens only if that player is in auto defence or goalkeeper auto
        // defence.
        if (SimpleGameManager.Instance.IsTeamIA(currentTeamDefending) && manager.CurrentState !=null && manager.CurrentState as GameManagerState_PlayOn!=null)
        {
            GamePlayer closetPlayerLeft = manager.GetClosetPlayerToPoint(currentTeamDefending,ball.transform.position, manager.players[currentTeamDefending][0], null, true);
            if (closetPlayerLeft.CurrentState as GamePlayerState_AutoDefense != null || closetPlayerLeft.CurrentState as GamePlayerState_AutoDefenseGoalKeeper != null)
            {
                closetPlayerLeft.SetState<GamePlayerState_GoToBallAWhile>(new FSMData(20f));
                closetPlayerLeft.Mover.SetRunning(true);
            }
        }
    }

    private void GoBallLooseAttack()
    {
        // The attacking side acts only during play-on while the ball is loose, and only a player
        // in auto attack is sent.
        if (SimpleGameManager.Instance.IsTeamIA(currentTeamPosesion) && manager.CurrentState != null && manager.CurrentState as GameManagerState_PlayOn != null 
            && manager.Ball.CurrentState as BallState_Loose != null)
        {
            GamePlayer playerClosetToBall = manager.GetClosetPlayerToPoint(currentTeamPosesion, ball.transform.position, manager.players[currentTeamPosesion][0], null, true);
            if (playerClosetToBall.CurrentState as GamePlayerState_AutoAttack != null)
            {
                playerClosetToBall.SetState<GamePlayerState_GoToBallAWhile>(new FSMData(20f));
                playerClosetToBall.Mover.SetRunning(true);
            }
        }
    }
}
