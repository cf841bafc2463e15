/*
 * Adapts a Unity Animator and a SpriteRenderer to the IMovieClipInternal interface that MovieClip
 * forwards its calls to. Timing and completion queries read the current state of Animator layer 0,
 * and playback goes through Animator.Play. Facing is done by flipping the sprite on its X axis,
 * and pausing switches the Animator into playback mode. Both references are fixed at construction,
 * so the Animator and renderer must outlive this object.
 */
using UnityEngine;

public class AnimatorMovieClip : IMovieClipInternal{
	private Animator animator;
	private SpriteRenderer renderer;
	private float fps = 30f;
		
	public AnimatorMovieClip(Animator animator, SpriteRenderer renderer){
		this.animator = animator;
		this.renderer = renderer;
	}

	public string GetCurrentSequence(){
		return string.Empty;
	}

	public bool GetVisible(){
		return renderer.enabled;
	}

	public void SetVisible(bool value){		
	}

	public float GetNormalizedTime(){
		// normalizedTime keeps whole loops in its integer part, so a looping state reads 2.3
		// during its third pass instead of wrapping back to 0.3.
		return animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
	}

	public bool IsCurrentSequenceComplete(){
		// A value above 1 means the state has played through at least once, so a looping state
		// keeps reporting complete after its first pass.
		return animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f;
	}

	public void setSequence(string animationName, bool loop = false, bool allowRestart = true){				
		animator.Play(animationName);			
	}

	public void tintSymbol(string symbolId){				
	}

	public void gotoAndPlay(uint frameNumber){
	}

	public void gotoAndStop(uint frameNumber){	
	}

	public uint GetCurrentFrame(){
		return 1;
	}

	public uint GetNumFrames(){
		return 1;
	}

	public bool hasSequence(string sequenceName){			
		return false;
	}

	public void DontPlayAutomatically(){		
	}

	public void FaceRight(){		
		renderer.flipX = false;
	}

	public void FaceLeft(){		
		renderer.flipX = true;
	}

	public uint CantFrames(){
		return 1;
	}

	public void EnableMovieClip(){
	}

	public void DisableOnAwake(){
	}

	public void setSymbol(string symbolId, string symbolValue, bool permanent=false, string[] extraValuesToKeep=null){		
	}

	public bool IsSequenceComplete(string sequenceName){
		return animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f;
	}

	public void AdjustColor(string symbolId, float hueOffset, float saturationAdjustment=0f, float brightnessAdjustment=0f, bool skipInvisibleObjects=true, string[] onlyObjectsWithTheseRootInstances=null){
	}

	public string[] getSequences(){
		return null;
	}

	public void DebugMC(){
	}

	public void CacheSymbols(string symbolId){
	}

	public GameObject GetGameObject(){		
		return animator.gameObject;
	}

	public void PauseAnimation(){
		// StartPlayback puts the Animator into playback mode, where it no longer advances on its
		// own; StopPlayback in ResumeAnimation returns it to normal updating.
		animator.StartPlayback();
	}

	public void ResumeAnimation(){		
		animator.StopPlayback();
	}
}
