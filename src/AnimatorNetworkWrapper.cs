/*
 * Wraps an Animator so that each CrossFade also publishes a numeric state id on the object's
 * NetworkInfo, and turns received ids back into state names. Both directions use static maps
 * shared by all instances. The static constructor numbers a fixed list of names first, and each
 * new wrapper then appends its controller's clip names. Ids therefore match across peers only if
 * they build wrappers with the same controllers in the same order.
 */
using System.Collections.Generic;
using UnityEngine;


// Wrappers but not inheriting from Animator, we need to implement it since animator is not a
// regular object to use the extends keyword. So a little bit of copy/paste is needed.
public class AnimatorNetworkWrapper {

	protected Animator animator;

	protected NetworkInfo networkInfo;

	protected static Dictionary<string, ushort> mapNameToState = new Dictionary<string, ushort>();
	protected static Dictionary<ushort, string> mapStateToName = new Dictionary<ushort, string>();
	protected static ushort maxState;
	static AnimatorNetworkWrapper(){
		List<string> values = new List<string>(){"Pass","run backwards","idle","walk","right strafe walk","run","fast run","left strafe walk",
			"left strafe jog","U Turn","Turn to R","right strafe jog","Offensive Idle 0","Turn to L","sidestep"
		};
		foreach (var value in values) {
			if(mapNameToState.ContainsKey(value)){
				continue;
			}
			// Duplicate names are skipped, so ids stay dense. For example, "idle" gets 2 and
			// "sidestep", the fifteenth name, gets 14, which leaves maxState at 15 for the first
			// clip.
			mapNameToState.Add(value, maxState);
			mapStateToName.Add(maxState, value);
			maxState++;
		}
	}

	// In case there are loads of messages
	private readonly object syncLock = new object();
	public AnimatorNetworkWrapper(Animator animator, NetworkInfo networkInfo){
		this.animator = animator;
		this.networkInfo = networkInfo;
		initializeMaps();
	}

	protected void initializeMaps(){
		lock(syncLock){
			AnimationClip [] clips = animator.runtimeAnimatorController.animationClips;
			foreach(AnimationClip clip in clips){
				if(mapNameToState.ContainsKey(clip.name)){
					continue;
				}
				mapNameToState.Add(clip.name, maxState);
				mapStateToName.Add(maxState, clip.name);
				maxState++;
			}
		}
	}

	public void CrossFade(string stateName, float normalizedTransitionDuration){
		animator.CrossFade(stateName, normalizedTransitionDuration);
		if (stateName!="idle"){
			Debug.Log("stateName:"+stateName);
		}

		// A name missing from the maps still plays locally but leaves AnimationState unchanged.
		if(!mapNameToState.ContainsKey(stateName)){
			Debug.Log("No animation state for "+stateName);
			return;
		}
		if (networkInfo!=null){
			networkInfo.AnimationState = mapNameToState[stateName];
		}
	}

	public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset){
		animator.CrossFade(stateName, normalizedTransitionDuration, layer, normalizedTimeOffset);
		if(!mapNameToState.ContainsKey(stateName)){
			Debug.Log("No animation state for "+stateName);
			return;
		}
		if (networkInfo!=null){
			networkInfo.AnimationState = mapNameToState[stateName];
		}
	}

	public string GetAnimationName(ushort state){
		// An unknown id falls back to "idle" rather than failing.
		if(!mapStateToName.ContainsKey(state)){
			Debug.Log("No animation state for "+state);
			return "idle";
		}
		return mapStateToName[state];
	}
}
