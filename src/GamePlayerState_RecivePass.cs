/*
 * Steers a player waiting for a pass until the ball arrives, a timer runs out or another player
 * starts dribbling, then hands over to the automatic state. Enter branches on team: AI players
 * head for a target point or the ball and decide through DesitionIA whether to shoot or pass once
 * the ball falls, while human players have stick input projected onto the line to the target or
 * ball and decide through the player's loose-ball input. Update counts down the timers and, after
 * a short input delay, calls the chosen decision each frame.
 */
using UnityEngine;

public class GamePlayerState_RecivePass : GamePlayerState
{
    /// <summary>
    /// Grace time in seconds, reset to 1 on Enter, before another player's dribbling can end this
    /// state.
    /// </summary>
    float counter;

    Ball ball;

    /// <summary>
    /// Read only in Enter, to roll whether an AI receiver with no target point shoots; the default
    /// 1.0 makes that always true.
    /// </summary>
    public float IaShootChance
    {
        get
        {
            return iaShootChance;
        }

        set
        {
            iaShootChance = value;
        }
    }

    public string[] forwardAnimations;
    public string[] backwardsAnimations;
    public string[] leftAnimations;
    public string[] rightAnimations;
    System.Func<Vector3> onInput;
    System.Action<bool, bool, bool> onDesition;

    float durationCounter=0;
    public float duration = 2.0f;

    float iaShootChance=1.0f;
    bool shoot = false;

    public float iaDistanceSqrToShoot = 1400.0f;

    public float iaAggroDistanceToPass = 300.0f;

    /// <summary>
    /// Best per-axis distance to destiny so far; MaxValue after Enter, 0 once that axis stops
    /// shrinking.
    /// </summary>
    float lastXDist=0;
    float lastYDist=0;

    GamePlayer closestEnemy = null;

    public float[] passChanceOnAggro;
    bool pass = false;
    public bool blockBehind = true;

    /// <summary>
    /// Delay in seconds, 0.3 after Enter, before decisions and switch input run.
    /// </summary>
    float inputTimer;

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        closestEnemy = null;
        lastXDist = lastYDist = float.MaxValue;
        if (player == null)
        {
            player = GetComponentInParent<GamePlayer>();
        }
        inputTimer = 0.3f;
        pass = false;
        ball = player.manager.Ball;
        durationCounter = duration;
        counter = 1.0f;
        player.enableAreaColliders(true);
        player.SetAnimationMethod(0, 1, player.Mover.SetFacingMovDirection, forwardAnimations, backwardsAnimations, leftAnimations, rightAnimations);
        if (player.manager.IsTeamIA(player.GetTeam()))
        {
            if (data!=null&&data.Vector3Data!=Vector3.zero)
            {
                player.Mover.MoveFunction = InputIAPoint ;
                destiny = data.Vector3Data;
                
                // Indexed by difficulty and rolled against a uniform random value, so an entry of
                // 0.25 passes about a quarter of the time.
                if (passChanceOnAggro[(int)Singleton<matchData>.Instance.difficulty] > UnityEngine.Random.Range(0.0f, 1.0f))
                {

                    pass = true;
                    // (team + 1) % 2 picks the other of two teams, e.g. team 1 gives 0.
                    closestEnemy = player.manager.GetClosetPlayerToPoint((player.GetTeam() + 1) % 2, destiny);
                }
                if (Singleton<matchData>.Instance.difficulty != matchData.Difficulty.easy)
                {
                    shoot = true;
                }
            }
            else
            {
                player.Mover.MoveFunction = InputIA;
                shoot = UnityEngine.Random.Range(0.0f, 1.0f) < iaShootChance;
                if (passChanceOnAggro[(int)Singleton<matchData>.Instance.difficulty] > UnityEngine.Random.Range(0.0f, 1.0f))
                {
                    pass = true;
                    // destiny here is whatever the field already holds, since only the
                    // target-point branch sets it.
                    closestEnemy = player.manager.GetClosetPlayerToPoint((player.GetTeam() + 1) % 2, destiny);
                }
            }
            // AI receivers get 5 seconds before giving up; humans get duration.
            durationCounter = 5.0f;
            onDesition = DesitionIA;
        }
        else
        {
            if (data != null && data.Vector3Data != Vector3.zero)
            {
                destiny = data.Vector3Data;
                player.Mover.MoveFunction = getDestinyDirection;
            }
            else
            {
                player.Mover.MoveFunction = getBallDirection;
            }
            onDesition = player.OnLooseInput;
            onInput = player.Mover.InputMove;
            player.Mover.SetFacingInputDirection();
        }
        player.manager.ApplyPlayerToUI(player);
    }

    public override void Leave()
    {
        base.Leave();
    }

    Vector3 InputIA()
    {
        // Only x and z are kept, so ball height never tilts the direction.
        return (((ball.transform.position.x * Vector3.right) + (ball.transform.position.z * Vector3.forward)) - ((player.transform.position.x * Vector3.right) + (player.transform.position.z * Vector3.forward))).normalized;
    }

    Vector3 destiny = Vector3.zero;

    Vector3 InputIAPoint()
    {
        // Once a loose ball stops rising and drops below head height, the AI stands still this
        // frame and chases the ball from the next.
        if (player.manager.Ball.Rb.velocity.y <= 0.0f)
        {
            if (player.manager.Ball.transform.position.y < player.playerHeight&&player.manager.Ball.CurrentState is BallState_Loose)
            {
                player.Mover.MoveFunction = InputIA;
                return Vector3.zero;
            }
        }
        Vector3 result = Vector3.zero;
        // Each axis is followed only while its distance keeps shrinking; the first frame it does
        // not, its record drops to 0, which no distance can beat, so that axis is dropped until
        // the next Enter. E.g. destiny.x 10 from x 4 gives 6, 5.8, ... moving right, then an
        // overshoot that grows the distance stops x.
        float dist = Mathf.Abs(destiny.x - player.transform.position.x);
        if (dist < lastXDist)
        {
             lastXDist = dist;
            result += (destiny.x * Vector3.right - (player.transform.position.x * Vector3.right));
        }
        else
        {
            lastXDist = 0.0f;
        }
        dist = Mathf.Abs(destiny.z - player.transform.position.z);
        if (dist < lastYDist)
        {
            lastYDist = dist;
            result += (destiny.z * Vector3.forward - (player.transform.position.z * Vector3.forward));
        }
        else
        {
            lastYDist = 0.0f;
        }

        return result.normalized;
    }

    void DesitionIA(bool b, bool v, bool c = false)
    {
        // Decisions are only taken while the ball is falling.
        if (ball.Rb.velocity.y < 0)
        {
            if (shoot)
            {
                // Shoots within about 37.4 units of the goal point (1400 squared).
                if ((player.transform.position - player.goalPointTransform.position).sqrMagnitude < iaDistanceSqrToShoot)
                {
                    FSMData f = new FSMData("shot");
                    f.BoolData = false;
                    player.SetState<GamePlayerState_LooseBallStrike>(f);
                    return;
                }
            }
            if (pass && closestEnemy != null)
            {
                // Passes when the chosen opponent is within about 17.3 units (300 squared), facing
                // where the model points, to the teammate GetClosetPlayerToPoint returns with this
                // player and the team's first player as extra arguments.
                if((player.transform.position- closestEnemy.transform.position).sqrMagnitude < iaAggroDistanceToPass)
                {
                    FSMData d = new FSMData();
                    d.GamePlayerData = player.manager.GetClosetPlayerToPoint(player.GetTeam(), player.transform.position, player, player.manager.players[player.GetTeam()][0]);
                    player.FacingDirection = player.modelTransform.forward;
                    d.StringData = "pass";
                    player.SetState<GamePlayerState_Passing>(d);
                    return;
                }
                
            }
        }
    }
    /// <summary>
    /// Projects the stick onto the ground-plane line to destiny: the dot is reduced to its sign, so
    /// a stick roughly toward the target returns the full offset and one away returns its negation;
    /// e.g. a target 6 units ahead and a dot of 0.7 give sign 1 and a 6-unit vector. Zero input
    /// gives a zero vector.
    /// </summary>
    protected virtual Vector3 getDestinyDirection()
    {
        Vector3 dir = (destiny.x * Vector3.right + destiny.z * Vector3.forward) - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward);
        Vector3 input = onInput();
        Vector3 dirNorm = dir.normalized;
        float dot = Vector3.Dot(dirNorm, input.normalized);
        if (dot != 0)
        {
            dot /= Mathf.Abs(dot);
        }

        // A falling ball below head height moves the player to the automatic state, though this
        // frame still returns a direction.
        if (((ball.Rb.velocity.y) < 0))
        {
            if (ball.transform.position.y < player.playerHeight)
            {
                player.SetState<GamePlayerState_Auto>();
            }
        }
        if (Mathf.Abs(dot) > 0.8f)
        {
            return dir * dot;
        }
        else
        {
            return dirNorm * dot;
        }
    }

    /// <summary>
    /// Same projection toward the ball, except that with blockBehind a stick pointing away gives
    /// zero instead of backing off.
    /// </summary>
    protected virtual Vector3 getBallDirection()
    {

        Vector3 dir = (ball.transform.position.x * Vector3.right + ball.transform.position.z * Vector3.forward) - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward);
        Vector3 input = onInput();
        Vector3 dirNorm = dir.normalized;
        float dot = Vector3.Dot(dirNorm, input.normalized);
        if (blockBehind)
        {
            if (dot < 0)
            {
                dot = 0;
            }
        }
        if (dot != 0)
        {
            dot /= Mathf.Abs(dot);
        }
        

        if (Mathf.Abs(dot) >0.8f)
        {
            return dir * dot;
        }
        else
        {
            return dirNorm * dot;
        }
    }

    private void Update()
    {
        player.Mover.UpdateAnimation();
        durationCounter -= Time.deltaTime;
        counter -= Time.deltaTime;
        // Another player's dribble counts only after the grace time; out of bounds ends the state
        // at once.
        if ((counter < 0.0f&&player.manager.Ball.Dribbler!=null && player.manager.Ball.Dribbler.CurrentState is GamePlayerState_Dribbling && player.manager.Ball.Dribbler!=player)
            ||ball.CurrentState is BallState_OutOfBounds)
        {
            player.SetState<GamePlayerState_Auto>();
        }else if (durationCounter < 0)
        {
            player.SetState<GamePlayerState_Auto>();
        }
        else
        {
            // Once the input delay passes, the decision and switch input run every frame.
            inputTimer -= Time.deltaTime;
            if(inputTimer<0.0f)
            {
                onDesition(false, true, false);
                player.OnSwitchInput(false, true);
            }
        }
        player.UpdateRunningBar();
    }

    /// <summary>
    /// Control cannot be switched onto a player in this state.
    /// </summary>
    public override bool CanBeSwitchTo()
    {
        return false;
    }

    private void FixedUpdate()
    {
        player.Mover.FixedUpdate();
    }
}
