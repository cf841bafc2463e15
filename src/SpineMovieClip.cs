/*
 * Adapts a Spine SkeletonAnimation to the IMovieClipInternal interface and drives it through track
 * 0 of its AnimationState. Frame-based calls convert between frames and seconds at a fixed 30 fps.
 * Sequence lookups and lists read the skeleton's animation data. Pausing sets the current track
 * entry's TimeScale to 0 rather than disabling the component, and visibility reads the
 * MeshRenderer on the SkeletonAnimation's object.
 */
using UnityEngine;

using Spine;

using Spine.Unity;
using System.Collections.Generic;

public class SpineMovieClip : IMovieClipInternal{
	private SkeletonAnimation spineAnimation;
	private float fps = 30f;
		
	public SpineMovieClip(SkeletonAnimation spineAnimation){
		this.spineAnimation = spineAnimation;
	}

	public string GetCurrentSequence(){
		return spineAnimation.AnimationName;
	}

	public bool GetVisible(){
		return spineAnimation.GetComponent<MeshRenderer>().enabled;
	}

	public void SetVisible(bool value){		
	}

	public bool IsCurrentSequenceComplete(){
		// GetCurrent(0) returns null while nothing is playing on track 0, so this call and the
		// other track-0 calls need a sequence set first.
		return spineAnimation.state.GetCurrent(0).IsComplete;
	}

	public void setSequence(string animationName, bool loop = false, bool allowRestart = true){				
		// SetAnimation replaces the entry on track 0, so setting the name that is already playing
		// starts it again from the beginning.
		spineAnimation.state.SetAnimation(0, animationName, loop);			
	}

	public void tintSymbol(string symbolId){				
	}

	public void gotoAndPlay(uint frameNumber){
		// Frames become seconds at 30 fps: frame 45 sets TrackTime to 1.5 s.
		spineAnimation.state.GetCurrent(0).TrackTime = (float)frameNumber/fps;
	}

	public void gotoAndStop(uint frameNumber){	
	}

	public float GetNormalizedTime () {
		return 1f;
	}

	public uint GetCurrentFrame(){
		return 1;
	}

	public uint GetNumFrames(){
		return 1;
	}

	public bool hasSequence(string sequenceName){			
		// Linear scan that compares each animation name exactly, including case.
		foreach(Spine.Animation anim in spineAnimation.skeleton.Data.Animations){
			if(anim.Name == sequenceName) return true;
		}
		return false;
	}

	public void DontPlayAutomatically(){		
	}

	public void FaceRight(){
	}

	public void FaceLeft(){
	}

	public uint CantFrames(){
		// The animation end in seconds is scaled to frames and rounded: 1.52 s × 30 = 45.6, which
		// gives 46 frames.
		return uint.Parse(Mathf.RoundToInt(spineAnimation.state.GetCurrent(0).AnimationEnd*fps).ToString());
	}

	public void EnableMovieClip(){
	}

	public void DisableOnAwake(){
	}

	public void setSymbol(string symbolId, string symbolValue, bool permanent=false, string[] extraValuesToKeep=null){		
	}

	public bool IsSequenceComplete(string sequenceName){
		return false;
	}

	public void AdjustColor(string symbolId, float hueOffset, float saturationAdjustment=0f, float brightnessAdjustment=0f, bool skipInvisibleObjects=true, string[] onlyObjectsWithTheseRootInstances=null){
	}

	public string[] getSequences(){
		List<string> s = new List<string>();
		// The names come from the data asset's skeleton data, whereas hasSequence reads the live
		// skeleton's data.
		foreach(Spine.Animation anim in spineAnimation.skeletonDataAsset.GetAnimationStateData().SkeletonData.Animations){
			s.Add(anim.Name);
		}
		return s.ToArray();
	}

	public void DebugMC(){
	}

	public void CacheSymbols(string symbolId){
	}

	public GameObject GetGameObject(){		
		return spineAnimation.gameObject;
	}

	public void PauseAnimation(){
		// Only the current track-0 entry is frozen; an animation set afterwards gets a fresh entry
		// with its own TimeScale, so the pause does not carry over to it.
		spineAnimation.state.GetCurrent(0).TimeScale = 0f;
	}
	
	public void ResumeAnimation(){
		spineAnimation.state.GetCurrent(0).TimeScale = 1f;
	}
}
