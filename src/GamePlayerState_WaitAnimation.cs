/*
 * Freezes the player's movement until an animator state tagged currentTag finishes, then calls
 * OnFinish. Enter reads all settings from the FSMData, so data must not be null. In the
 * dontUseTime mode it waits for the tag to appear, or for a one-second startHelp grace period, and
 * then for it to end. Otherwise it computes the remaining time once the tag shows up and counts it
 * down.
 */
using System;
using UnityEngine;

public class GamePlayerState_WaitAnimation : GamePlayerState
{
	private Action OnFinish;

	public float time;

	public string currentTag;

	public bool timeLoaded;

	public bool dontUseTime;

	public bool start;

	public float timeOffset;

	private bool cancelByInput;

	private bool isIA;

	private float startHelp = 1f;

	private bool dontBrake;

	public override void Enter(FSMData data = null)
	{
		base.Enter();
		time = -1f;
		if (player == null)
		{
			player = GetComponentInParent<GamePlayer>();
		}
		dontUseTime = data.BoolData;
		timeLoaded = dontUseTime;
		OnFinish = data.ActionData;
		currentTag = data.StringData;
		timeOffset = data.FloatData;
		start = false;
		cancelByInput = data.BoolData2;
		dontBrake = data.BoolData3;
		isIA = SimpleGameManager.Instance.IsTeamIA(player.GetTeam());
		// If the tagged animation is already playing, the tag-leave check can finish on the first
		// frame it ends.
		if (player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).IsTag(currentTag))
		{
			start = true;
		}
		startHelp = 1f;
		player.Mover.SetAnimationMethod(-1);
		player.Mover.MoveFunction = () => Vector3.zero;
	}

	public override void Leave()
	{
		base.Leave();
	}

	protected void Update()
	{
		if (!timeLoaded)
		{
			if (player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).IsTag(currentTag))
			{
				timeLoaded = true;
				if (player.AnimationDemo.Animator.GetCurrentAnimatorClipInfo(0).Length > 0)
				{
					// Remaining time is the state length minus the clip time already played minus
					// timeOffset. For example, length 2, clip 2 and normalizedTime 0.25 give 1.5 -
					// timeOffset.
					time = player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).length - player.AnimationDemo.Animator.GetCurrentAnimatorClipInfo(0)[0].clip.length * player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime - timeOffset;
				}
				else
				{
					// A state with no clip info finishes on the next countdown check.
					time = 0f;
				}
			}
		}
		else if (dontUseTime)
		{
			if (!player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).IsTag(currentTag))
			{
				if (start)
				{
					OnFinish();
					return;
				}
				startHelp -= Time.deltaTime;
				if (startHelp < 0f)
				{
					start = true;
				}
			}
			else
			{
				start = true;
			}
		}
		else
		{
			// With cancelByInput on and a nonzero Iidd, any movement input or AI control ends the
			// wait early; otherwise the wait ends when time runs out.
			if (cancelByInput && player.Iidd != 0)
			{
				if (player.Mover.InputMove() != Vector3.zero || isIA)
				{
					OnFinish();
				}
				else if (time < 0f)
				{
					OnFinish();
				}
			}
			else if (time < 0f)
			{
				OnFinish();
			}
			time -= Time.deltaTime;
		}
	}

	private void FixedUpdate()
	{
		// When BoolData3 is set, velocity is zeroed every physics step to pin the player in place.
		if (dontBrake)
		{
			player.Rb.velocity = Vector3.zero;
		}
	}

	public override void OnPlayerTriggerEnter(Collider other)
	{
		// Touching the ground during the wait is forwarded so landing is handled.
		if (other.gameObject.tag == "Ground")
		{
			Debug.Log("aftershot ground ");
			player.OnGroundTouch();
		}
	}

	public override bool CanBeSwitchTo()
	{
		return false;
	}
}
