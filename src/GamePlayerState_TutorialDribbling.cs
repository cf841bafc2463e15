/*
 * Runs a player who holds the ball in the tutorial. Enter asks the manager whether the player's
 * team is AI and sets up movement and decisions to match: AI players steer with IaMove and human
 * players use input movement with a jump/run delegate. Each frame, Update runs decitionAction, and
 * FixedUpdate advances the mover scaled by speedMultiplier. iaInput is the AI decision routine: on
 * each tick it chooses to shoot, pass or lob from nearby teammates and enemies, and it ranks
 * receivers with PassRoulette or PassBest. Before a pass, IAPassCheck may replace the move and
 * decision delegates so the player first turns to face the receiver. Leave undoes the possession
 * and movement settings made in Enter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GamePlayerState_TutorialDribbling : GamePlayerState
{
	/// <summary>
	/// Nearby opponents gathered by iaInput; PassRoulette, PassBest and the evasion delegate read
	/// this same list later, so it must be filled before they run.
	/// </summary>
	protected List<GamePlayer> enemyList = new List<GamePlayer>();

	private const float LATERALZ = 36.01f;

	public float speedMultiplier = 0.5f;

	protected Ball ball;

	protected bool isMoving;

	/// <summary>
	/// Cosine threshold for a blocked pass. An enemy nearer than the receiver whose direction has a
	/// dot product above 0.77 with the pass direction (within about 40 degrees) counts as in the
	/// lane.
	/// </summary>
	public float iaDotToLob = 0.77f;

	protected Vector3 iaLastMovement;

	public float iaOffsetToShoot = 0.5f;

	public float iaTickTime = 0.1f;

	/// <summary>
	/// Used by PassBest: a blocking enemy inside this squared distance (60, about 7.7 units) rules
	/// out a lob to that receiver, and the next candidate is tried.
	/// </summary>
	public float iaCloseSqrDistanceToNotLob = 60f;

	public float iaPassChance = 0.3f;

	public float iaDontPassNearSqrRange = 60f;

	private float iaTickCounter;

	public float iaAggroDistSqr = 50f;

	public float iaOffsetDistanceToPassBackwards = 10f;

	public float iaSqrDistanceToPass = 1300f;

	public float iaMarkDistToPass = 60f;

	public float iaShootingSelfish = 0.5f;

	private bool selfish;

	public float[] iaRunningDistanse;

	public float iaLateralCorrection = 10f;

	public float iaBackwardsHelperZ = 50f;

	/// <summary>
	/// Ranks pass receivers; returns true for a lob and false for a ground pass. Enter binds it to
	/// PassRoulette or PassBest.
	/// </summary>
	private Func<List<GamePlayer>, bool> decitionPass;

	protected Action<bool> decitionAction;

	private GamePlayer gp;

	public float iaFrontMoving;

	private List<GamePlayer> teamMattes = new List<GamePlayer>();

	private float turnU = -1f;

	private float directCounter;

	private float iaZRef;

	public string[] forwardAnimations;

	[Range(0f, 1f)]
	public float iaAggroMultiplierVariationChance = 0.15f;

	public float iaShootPassSqrDist = 400f;

	public float sqrDistanceToShoot = 200f;

	public float iaMoveInterpolation = 23f;

	private float tempAggroMultiplier = 1f;

	private float zNodeChangerCounter;

	private float iaRandomZRange = 60f;

	/// <summary>
	/// Starts as a no-op so iaInput can always call it; ActivateEvasion swaps in the dodging check.
	/// </summary>
	private Action<int> checkEvasion = delegate
	{
	};

	private Action passAction;

	/// <summary>
	/// Set by IaMove when the wanted direction turns sharply; between ticks it makes iaInput pass
	/// to the nearest teammate.
	/// </summary>
	private bool forcePass;

	private Vector3 lastDirection = Vector3.zero;

	private Vector3 iaDirectPoint;

	private float aggroMultiplierVariation = 1f;

	public override void Enter(FSMData data = null)
	{
		base.Enter(data);
		if (player == null)
		{
			player = GetComponentInParent<GamePlayer>();
		}
		// The player's own setting picks weighted-random or best-score receiver selection.
		if (player.IaChoosePassByRoulette)
		{
			decitionPass = PassRoulette;
		}
		else
		{
			decitionPass = PassBest;
		}
		player.AddToGround();
		ball = player.manager.Ball;
		// Rolled once per possession. With the default 0.5 the player is selfish about half the
		// time, and then skips the teammate search near goal and always shoots.
		selfish = iaShootingSelfish < UnityEngine.Random.Range(0f, 1f);
		isMoving = false;
		player.AnimationDemo.OverrideDirection = true;
		player.Mover.SetMovementMethod(1);
		player.AnimationDemo.SetBallPosession(true);
		player.AnimationDemo.TestBall();
		// flag is true for AI teams; it is later passed to UpdateRunning, so AI dribblers start
		// running and human ones do not.
		bool flag = player.manager.IsTeamIA(player.GetTeam());
		lastDirection = Vector3.zero;
		if (flag)
		{
			forcePass = false;
			decitionAction = delegate
			{
			};
			player.Mover.MoveFunction = IaMove;
			flag = true;
		}
		else
		{
			player.Mover.MoveFunction = player.Mover.InputMove;
			decitionAction = player.PlayerDribbleInput;
			// Gives this player the team's first input slot so the human drives the ball carrier.
			player.manager.SwitchPlayerTo(player, player.manager.GetTeamInputID(player.GetTeam(), 0), true, false);
			// This delegate replaces the PlayerDribbleInput one set just above. Jump dodges, with
			// an air dodge when not running and a ground dodge when running; any other frame
			// handles run input.
			SetNewDecitionAction(delegate
			{
				if (player.PlayerInput.GetButtonDown("jump"))
				{
					if (!player.Mover.IsRunning)
					{
						player.TryToDodgeAir();
					}
					else
					{
						player.TryToDodge();
					}
				}
				else
				{
					player.PlayerRunInput();
				}
			});
		}
		player.hasball = true;
		player.Mover.UpdateRunning(flag);
		player.AdjustPosition();
		player.SetAnimationMethod(1, 0, player.Mover.SetFacingDelayedDirection, forwardAnimations, forwardAnimations, forwardAnimations, forwardAnimations);
		player.manager.ApplyPlayerToUI(player);
	}

	private void SelectInitialZNode()
	{
		// Picks a wide lateral target of exactly +250 or -250 on a coin flip, and a timer of 1.1
		// to 2.7 seconds before the next pick.
		iaRandomZRange = 250f;
		if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
		{
			iaZRef = iaRandomZRange;
		}
		else
		{
			iaZRef = 0f - iaRandomZRange;
		}
		zNodeChangerCounter = UnityEngine.Random.Range(1.1f, 2.7f);
	}

	private void SelectZNode()
	{
		iaRandomZRange = 60f;
		// Near either end (|x| above 40) the random lateral range shrinks from plus or minus 60 to
		// plus or minus 20.
		if (Mathf.Abs(player.transform.position.x) > 40f)
		{
			iaRandomZRange = 20f;
		}
		iaZRef = UnityEngine.Random.Range(0f - iaRandomZRange, iaRandomZRange);
		zNodeChangerCounter = UnityEngine.Random.Range(2f, 5f);
	}

	public void SetNewDecitionAction(Action<bool> des)
	{
		decitionAction = des;
	}

	public override void Leave()
	{
		base.Leave();
		player.hasball = false;
		player.AnimationDemo.OverrideDirection = false;
		// Clears the mover's previous direction so the next state does not inherit the dribble
		// heading.
		player.Mover.resetPrevDir();
		player.Mover.SetMovementMethod(0);
		player.AnimationDemo.SetBallPosession(false);
	}

	protected virtual void Update()
	{
		player.Mover.GetDotPelota();
		player.Mover.UpdateAnimation();
		decitionAction(false);
	}

	private void FixedUpdate()
	{
		player.Mover.FixedUpdate(speedMultiplier);
		player.UpdateRunningBar();
	}

	/// <summary>
	/// Hook for subclasses; the base version releases when the tick counter runs out, which makes
	/// iaInput decide every iaTickTime seconds (0.1 s by default).
	/// </summary>
	protected virtual bool IaReleaseBallCondition()
	{
		return iaTickCounter < 0f;
	}

	protected void iaInputPass()
	{
	}

	protected void iaInput()
	{
		iaTickCounter -= Time.deltaTime;
		if (IaReleaseBallCondition())
		{
			iaTickCounter = iaTickTime;
			if (UnityEngine.Random.Range(0f, 1f) < iaAggroMultiplierVariationChance)
			{
				aggroMultiplierVariation = 0f;
			}
			else
			{
				aggroMultiplierVariation = 1f;
			}
			// Shoot when the player is within sqrDistanceToShoot of the goal point (200, about
			// 14.1 units), or when the last IaMove offset to the goal line is that short and
			// IaTimeToShoot agrees.
			if ((iaLastMovement.sqrMagnitude < sqrDistanceToShoot && IaTimeToShoot()) || (player.transform.position - player.goalPointTransform.position).sqrMagnitude < sqrDistanceToShoot)
			{
				teamMattes.Clear();
				if (!selfish)
				{
					// Collects teammates within iaShootPassSqrDist of the goal, drops the shooter,
					// then drops any whose pass score is zero. It walks backwards so RemoveAt
					// keeps the indices valid.
					player.manager.GetClosetPlayersToPoint(player.getGoalPoint(), player.GetTeam(), player.CourtSide == 1, 0f, iaShootPassSqrDist, ref teamMattes);
					teamMattes.Remove(player);
					for (int num = teamMattes.Count - 1; num >= 0; num--)
					{
						float playerScoreToPassBall = player.GetPlayerScoreToPassBall(iaMarkDistToPass, teamMattes[num]);
						if (playerScoreToPassBall == 0f)
						{
							teamMattes.RemoveAt(num);
						}
					}
				}
				// An empty list (always the case when selfish) or no teammate ahead means shoot;
				// otherwise lob to the teammate closest to the goal.
				if (teamMattes.Count == 0 || AreAllTeammatesBehind())
				{
					player.FacingDirection = player.modelTransform.forward;
					FSMData data = new FSMData("shot");
					data = ShootGoalkeeper(data);
					player.SetState<GamePlayerState_Shooting>(data);
				}
				else
				{
					gp = player.manager.GetClosetPlayerToPoint(player.GetTeam(), player.goalPointTransform.position, player);
					IAPassCheck(IALob);
				}
			}
			else
			{
				// Gathers opponents, team (team+1)%2, within iaAggroDistSqr scaled by
				// tempAggroMultiplier, with an x offset of 50 set by the court side.
				player.manager.GetClosetPlayersToPoint(player.transform.position, (player.GetTeam() + 1) % 2, player.GetTeam() == 1, -1 * player.CourtSide * 50f, iaAggroDistSqr * tempAggroMultiplier, ref enemyList);
				for (int num2 = enemyList.Count - 1; num2 >= 0; num2--)
				{
					// The dot product measures how far an enemy lies toward the attacking
					// direction. Enemies at 0.67 or more always stay. Others are dropped when
					// random + 0.5*dot < 0.5: an enemy straight behind (dot -1) is always dropped,
					// one sideways (0) half the time, and one at 0.5 a quarter of the time.
					float num3 = Vector3.Dot(Vector3.right * player.CourtSide, (enemyList[num2].transform.position - player.transform.position).normalized);
					if (UnityEngine.Random.Range(0f, 1f) + num3 * 0.5f < 0.5f && num3 < 0.67f)
					{
						enemyList.Remove(enemyList[num2]);
					}
				}
				int count = enemyList.Count;
				// The pass chance grows with the number of threats. With iaPassChance 0.3, two
				// enemies give 60% and four or more always pass; a tired runner also passes.
				if (UnityEngine.Random.Range(0f, 1f) < iaPassChance * count || player.Mover.IsTired())
				{
					gp = null;
					// A true result asks for a lob. A false result with a receiver set means a
					// ground pass, and a null receiver does nothing.
					if (IaSelectPlayerToPassLob(ref gp))
					{
						if (gp != null)
						{
							IAPassCheck(IALob);
						}
					}
					else if (gp != null)
					{
						IAPassCheck(IAPass);
					}
				}
				checkEvasion(count);
			}
			float sqrMagnitude = (player.manager.GetClosetPlayerToPoint((player.GetTeam() + 1) % 2, player.transform.position).transform.position - player.transform.position).sqrMagnitude;
			player.Mover.SetRunning(true);
		}
		else if (forcePass)
		{
			// Forced pass between ticks, to the nearest teammate: a ground pass 90% of the time,
			// otherwise a lob.
			gp = player.manager.GetClosetPlayerToPoint(player.GetTeam(), player.transform.position, player);
			if (UnityEngine.Random.Range(0f, 1f) < 0.9f)
			{
				IAPassCheck(IAPass);
			}
			else
			{
				IAPassCheck(IALob);
			}
		}
	}

	public void ActivateEvasion(bool b, float chance = 1f)
	{
		if (b)
		{
			// Dodges at most once per check, against the first of the x listed enemies that is
			// sliding, or trying to hit within squared distance 10 (about 3.2 units); air and
			// ground dodge are a coin flip.
			checkEvasion = delegate(int x)
			{
				if (UnityEngine.Random.Range(0f, 1f) < chance)
				{
					for (int i = 0; i < x; i++)
					{
						float sqrMagnitude = (enemyList[i].transform.position - player.transform.position).sqrMagnitude;
						if (enemyList[i].CurrentState is GamePlayerState_SlideTackling || (enemyList[i].CurrentState is GamePlayerState_TryToHit && sqrMagnitude < 10f))
						{
							float num = UnityEngine.Random.Range(0f, 1f);
							if (num < 0.5f)
							{
								player.TryToDodgeAir();
							}
							else
							{
								player.TryToDodge();
							}
							break;
						}
					}
				}
			};
		}
		else
		{
			checkEvasion = delegate
			{
			};
		}
	}

	/// <summary>
	/// Hook that lets subclasses add to the shot or lob data; the base returns it unchanged. IALob
	/// also routes through here.
	/// </summary>
	protected virtual FSMData ShootGoalkeeper(FSMData data)
	{
		return data;
	}

	private bool AreAllTeammatesBehind()
	{
		// Inside the area reported by IsOnArea the answer is always false. Otherwise it is true
		// only if no teammate is further forward along x*CourtSide, and an empty list gives true.
		if (player.manager.IsOnArea(player.transform.position, player.GetTeam() == 0, true))
		{
			return false;
		}
		foreach (GamePlayer teamMatte in teamMattes)
		{
			if (player.transform.position.x * (float)player.CourtSide < teamMatte.transform.position.x * (float)player.CourtSide)
			{
				return false;
			}
		}
		return true;
	}

	private void IAPassCheck(Action passAction)
	{
		if (!(gp != null))
		{
			return;
		}
		// Passes at once when direct passing is enabled, the receiver is within 20 units (squared
		// 400), or the model already faces within about 37 degrees (dot 0.8).
		if (player.IaDirectPass || (player.transform.position - gp.transform.position).sqrMagnitude < 400f || Vector3.Dot(player.modelTransform.forward, (gp.transform.position - player.transform.position).normalized) > 0.8f)
		{
			passAction();
			return;
		}
		// Otherwise turns first: IATurnToTeammate steers the body, and IAPassOnFront fires the
		// stored action once the facing is within about 72 degrees (dot 0.3). gp must stay set
		// until then.
		decitionAction = IAPassOnFront;
		player.Mover.MoveFunction = IATurnToTeammate;
		this.passAction = passAction;
	}

	private Vector3 IATurnToTeammate()
	{
		Vector3 normalized = gp.transform.position - player.transform.position;
		// Works on the XZ plane only, so height differences don't tilt the turn. At 60 fps,
		// Time.deltaTime*23 is about 0.38 of the remaining angle per frame.
		normalized = (normalized.x * Vector3.right + normalized.z * Vector3.forward).normalized;
		normalized = Vector3.Slerp((player.modelTransform.forward.x * Vector3.right + player.modelTransform.forward.z * Vector3.forward).normalized, normalized.normalized, Time.deltaTime * iaMoveInterpolation).normalized;
		return normalized;
	}

	private void IAPassOnFront(bool boolean)
	{
		if (Vector3.Dot((player.modelTransform.forward.x * Vector3.right + player.modelTransform.forward.z * Vector3.forward).normalized, (gp.transform.position - player.transform.position).normalized) > 0.3f)
		{
			passAction();
		}
	}

	private void IAPass()
	{
		FSMData fSMData = new FSMData();
		fSMData.GamePlayerData = gp;
		player.FacingDirection = player.modelTransform.forward;
		fSMData.StringData = "pass";
		fSMData = PassGoalkeeper(fSMData);
		player.SetState<GamePlayerState_Passing>(fSMData);
	}

	protected virtual FSMData PassGoalkeeper(FSMData data)
	{
		return data;
	}

	private void IALob()
	{
		FSMData fSMData = new FSMData();
		fSMData.StringData = "lob";
		fSMData.GamePlayerData = gp;
		player.FacingDirection = player.modelTransform.forward;
		fSMData = ShootGoalkeeper(fSMData);
		player.SetState<GamePlayerState_Lobbing>(fSMData);
	}

	protected virtual bool IaTimeToShoot()
	{
		return true;
	}

	private bool IaSelectPlayerToPassLob(ref GamePlayer gp)
	{
		List<GamePlayer> list = new List<GamePlayer>();
		// Teammates within iaSqrDistanceToPass (1300, about 36 units), with a backward x offset of
		// iaOffsetDistanceToPassBackwards against the court side.
		player.manager.GetClosetPlayersToPoint(player.transform.position, player.GetTeam(), player.GetTeam() == 1, Mathf.Abs(iaOffsetDistanceToPassBackwards) * (float)player.CourtSide * -1f, iaSqrDistanceToPass, ref list);
		list.Remove(player);
		if (UnityEngine.Random.Range(0f, 1f) < 0.35f)
		{
			// 35% of the time the team's first listed player is excluded as a receiver.
			list.Remove(player.manager.players[player.GetTeam()][0]);
		}
		for (int num = list.Count - 1; num >= 0; num--)
		{
			if ((list[num].transform.position - player.transform.position).sqrMagnitude < iaDontPassNearSqrRange)
			{
				list.Remove(list[num]);
			}
		}
		// With no candidates, gp is cleared and false returned, so the caller neither passes nor
		// lobs.
		if (list.Count == 0)
		{
			Debug.Log("AI PASS LIST EMPTY");
			gp = null;
			return false;
		}
		return decitionPass(list);
	}

	private bool PassRoulette(List<GamePlayer> list)
	{
		// Scores are kept in a parallel list. Zero-score players are removed from both lists at
		// the same index so the two stay aligned.
		List<float> list2 = new List<float>();
		for (int i = 0; i < list.Count; i++)
		{
			list2.Add(0f);
		}
		float num = 0f;
		for (int num2 = list.Count - 1; num2 >= 0; num2--)
		{
			float playerScoreToPassBall = player.GetPlayerScoreToPassBall(iaMarkDistToPass, list[num2]);
			if (playerScoreToPassBall == 0f)
			{
				list2.RemoveAt(num2);
				list.RemoveAt(num2);
			}
			else
			{
				num += playerScoreToPassBall;
				list2[num2] = playerScoreToPassBall;
			}
		}
		Debug.Log(" listCount " + list.Count + "  scoreCount " + list2.Count);
		// Roulette pick. With scores 2, 3 and 5 (sum 10) and r = 4.2, the first is skipped (4.2 >
		// 2, leaving 2.2), and 2.2 <= 3 selects the second.
		float num3 = UnityEngine.Random.Range(0f, num);
		Debug.Log("roulete r sum " + num3 + "  " + num);
		for (int j = 0; j < list.Count; j++)
		{
			Debug.Log("r<scoreList[i] " + num3 + " " + list2[j]);
			if (num3 <= list2[j])
			{
				gp = list[j];
				break;
			}
			num3 -= list2[j];
		}
		if (gp == null)
		{
			return false;
		}
		Vector3 vector = gp.transform.position - player.transform.position;
		Vector3 normalized = vector.normalized;
		// A lob is chosen when any enemy nearer than the receiver lies inside the iaDotToLob cone
		// toward the receiver.
		for (int k = 0; k < enemyList.Count; k++)
		{
			Vector3 vector2 = enemyList[k].transform.position - player.transform.position;
			if (!(vector2.sqrMagnitude < vector.sqrMagnitude))
			{
				continue;
			}
			float num4 = Vector3.Dot(normalized, vector2.normalized);
			if (num4 > iaDotToLob)
			{
				return true;
			}
		}
		return false;
	}

	private bool PassBest(List<GamePlayer> list)
	{
		List<float> list2 = new List<float>();
		for (int i = 0; i < list.Count; i++)
		{
			list2.Add(0f);
		}
		float num = 0f;
		for (int num2 = list.Count - 1; num2 >= 0; num2--)
		{
			float playerScoreToPassBall = player.GetPlayerScoreToPassBall(iaMarkDistToPass, list[num2]);
			if (playerScoreToPassBall == 0f)
			{
				list2.RemoveAt(num2);
				list.RemoveAt(num2);
			}
			else
			{
				num += playerScoreToPassBall;
				list2[num2] = playerScoreToPassBall;
			}
		}
		int count = list.Count;
		// Bubble sort by ascending score, swapping both lists together, so the best receiver ends
		// up last.
		for (int j = 0; j < count - 1; j++)
		{
			for (int k = 0; k < count - 1; k++)
			{
				if (list2[k] > list2[k + 1])
				{
					float num3 = list2[k];
					list2[k] = list2[k + 1];
					list2[k + 1] = num3;
					GamePlayer value = list[k];
					list[k] = list[k + 1];
					list[k + 1] = value;
				}
			}
		}
		Debug.Log("count " + list.Count);
		// Tries receivers from best down. A far blocker in the lane gives a lob to that receiver.
		// A near blocker drops the receiver and tries the next; if none remain, gp is nulled and
		// true is returned, so nothing happens. A clear lane gives a ground pass.
		while (list.Count > 0)
		{
			gp = list[list.Count - 1];
			Vector3 vector = gp.transform.position - player.transform.position;
			Vector3 normalized = vector.normalized;
			bool tryNext = false;
			for (int l = 0; l < enemyList.Count; l++)
			{
				Vector3 vector2 = enemyList[l].transform.position - player.transform.position;
				if (!(vector2.sqrMagnitude < vector.sqrMagnitude))
				{
					continue;
				}
				float num4 = Vector3.Dot(normalized, vector2.normalized);
				if (!(num4 > iaDotToLob))
				{
					continue;
				}
				if (vector2.sqrMagnitude > iaCloseSqrDistanceToNotLob)
				{
					return true;
				}
				if (list.Count <= 1)
				{
					gp = null;
					return true;
				}
				list.RemoveAt(list.Count - 1);
				tryNext = true;
				break;
			}
			if (!tryNext)
			{
				return false;
			}
		}
		return false;
	}

	private Vector3 IaMoveDirectPoint()
	{
		directCounter -= Time.deltaTime;
		Vector3 vector = iaDirectPoint - (base.transform.position.x * Vector3.right + base.transform.position.z * Vector3.forward);
		// Hands movement back to IaMove once within squared distance 0.05 of the point or when
		// directCounter expires; this frame still returns the direction to the point.
		if (vector.sqrMagnitude < 0.05f || directCounter < 0f)
		{
			player.Mover.MoveFunction = IaMove;
		}
		vector = vector.normalized;
		Vector3.Slerp(lastDirection, vector, Time.deltaTime * iaMoveInterpolation);
		lastDirection = vector;
		return lastDirection;
	}

	protected virtual Vector3 IaMove()
	{
		// Both Slerp ends are the same, so the target is simply (goalX, 0, 0). iaLastMovement is
		// the flat offset from the player to that point and is later used by iaInput's shoot test.
		Vector3 vector = Vector3.right * Vector3.Slerp(player.getGoalPoint().x * Vector3.right, player.getGoalPoint().x * Vector3.right, iaOffsetToShoot).x;
		iaLastMovement = vector - (Vector3.right * player.transform.position.x + Vector3.forward * player.transform.position.z);
		Vector3 vector2 = iaLastMovement.normalized * iaFrontMoving;
		// When the heading points backwards for this court side, z is multiplied by
		// iaBackwardsHelperZ (50) so sideways movement dominates.
		if (vector2.x * player.CourtSide < 0f)
		{
			vector2 = vector2.x * Vector3.right + vector2.z * Vector3.forward * iaBackwardsHelperZ;
			Debug.Log("dribbling backwards " + vector2);
		}
		Vector3 vector3 = vector2.normalized;
		if (lastDirection != Vector3.zero)
		{
			float num = Vector3.Dot(vector3, lastDirection);
			// A turn of more than about 81 degrees (dot under 0.15) from the last direction sets
			// forcePass. The player then turns gradually from the model's facing, with a pull back
			// toward z = 0 (Vector3.back times the sign of z).
			if (num < 0.15f)
			{
				forcePass = true;
				lastDirection = Vector3.Slerp(player.modelTransform.forward.x * Vector3.right + player.modelTransform.forward.z * Vector3.forward, vector3 + Vector3.back * System.Math.Sign(player.transform.position.z), Time.deltaTime * iaMoveInterpolation).normalized;
				return lastDirection;
			}
		}
		float sqrMagnitude = (player.manager.GetClosetPlayerToPoint((player.GetTeam() + 1) % 2, player.transform.position).transform.position - player.transform.position).sqrMagnitude * 0.8f;
		lastDirection = vector3;
		return lastDirection;
	}

	public override bool CanBeSwitchTo()
	{
		return false;
	}
}
