/*
 * Front-end component that hides which animation backend drives an object and forwards nearly
 * every call to it. On Awake or first use it picks a Spine SkeletonAnimation, or else an Animator
 * paired with a SpriteRenderer, searching this object first and then its children. On top of the
 * backend it keeps its own state: the last sequence name set, the facing direction, and a
 * visibility that combines the user's Visible setting with optional off-camera culling. Culling is
 * checked in Update, only after HideOutsideThisCamera has supplied a camera.
 */
using UnityEngine;

public class MovieClip : MonoBehaviour{
	private IMovieClipInternal internalMc;
	private Camera hideOutsideThisCamera;
	private Renderer mcRenderer;
	
	/// <summary>
	/// Set to minFramesInASequence by setSequence and decreased by one on every Update.
	/// </summary>
	private int framesSinceSequenceSet;
	private string currentSequenceName;
	/// <summary>
	/// The visibility requested through Visible; when a culling camera is set, the final visibility
	/// also requires the object to be on screen.
	/// </summary>
	private bool userSetVisibility  = true;
	/// <summary>
	/// Both on-screen flags start true, so no visibility change fires until the object first leaves
	/// the viewport.
	/// </summary>
	private bool wasOnScreen        = true;
	private bool isOnScreen         = true;
	
	private int minFramesInASequence = 2;
	
	private bool awakeCalled;
	private bool startCalled;

	private bool _faceRight = true;
	
	public string GetCurrentSequenceName(){
		return currentSequenceName;
	}

	public bool IsFacingRight(){
		return _faceRight;
	}
	
	private void Awake(){
		if ( awakeCalled ){			
			return;
		}

		awakeCalled = true;
		// InternalMc may already have resolved the backend if another script touched it earlier,
		// so the backend is picked here only if it is still missing.
		if ( internalMc == null ){
			setInternalMc();
		}									
		
		// Culling stays off until HideOutsideThisCamera supplies a camera.
		hideOutsideThisCamera = null;		
	}

	public static bool IsMultiresFromObject(GameObject gObj){
		return false;
	}
	
	private void Update(){		
		if ( hideOutsideThisCamera != null && mcRenderer != null ){
			// Viewport coordinates run from 0 to 1 across the camera, and this test allows half a
			// screen of margin on each side: x = 1.4 counts as on screen, while 1.6 counts as off.
			Vector3 viewportPosition = hideOutsideThisCamera.WorldToViewportPoint(transform.position);
			isOnScreen = viewportPosition.x >= -.5f && viewportPosition.x <= 1.5f && viewportPosition.y > -.5f && viewportPosition.y <= 1.5f;
			// Visibility is re-evaluated only when the on-screen state flips, not on every frame.
			if ( isOnScreen != wasOnScreen ){
				EvaluateFinalVisibility();
			}
			wasOnScreen = isOnScreen;
		}		
		
		framesSinceSequenceSet--;
	}	
	
	public void HideOutsideThisCamera(Camera hideOutsideThisCamera){
		this.hideOutsideThisCamera = hideOutsideThisCamera;
		
		// The renderer is looked up once, the first time a camera is given, and Update culls only
		// when both are present, so without any child Renderer the camera has no effect.
		if ( hideOutsideThisCamera != null && mcRenderer == null ){
			mcRenderer = GetComponentInChildren<Renderer>();
		}
	}	
	
	private void EvaluateFinalVisibility(){
		// With the user setting true, a camera set and the object off screen, visible is false;
		// with no camera, visible equals the user setting.
		bool visible = userSetVisibility && ( hideOutsideThisCamera == null || isOnScreen);
		InternalMc.SetVisible(visible);		
		// Deactivating the backend object also stops its animation, since its components stop
		// updating.
		// When the backend lives on this object, culling only hides its renderer, so Update keeps
		// running.
		GameObject backendObj = InternalMc.GetGameObject();
		backendObj.SetActive(backendObj != gameObject ? visible : userSetVisibility);		
		if (backendObj == gameObject && mcRenderer != null) mcRenderer.enabled = visible;
	}		

	/// <summary>
	/// Backend priority: a SkeletonAnimation on this object, then one in the children, then an
	/// Animator and a SpriteRenderer both on this object, then both found in the children. If none
	/// match, internalMc is left as it was.
	/// </summary>
	public void setInternalMc(){						
		Spine.Unity.SkeletonAnimation spineAnim = GetComponent<Spine.Unity.SkeletonAnimation>();
		if(spineAnim != null){			
			internalMc = new SpineMovieClip(spineAnim);
			return;
		}
		
		spineAnim = GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
		if(spineAnim != null){			
			internalMc = new SpineMovieClip(spineAnim);
			return;
		}

		Animator anim = GetComponent<Animator>();
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		
		if(anim != null && spriteRenderer != null){
			internalMc = new AnimatorMovieClip(anim, spriteRenderer);	
			return;		
		}
		
		anim = GetComponentInChildren<Animator>();
		// The Animator and the SpriteRenderer are searched for separately, so they may come from
		// different child objects.
		spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		
		if(anim != null && spriteRenderer != null){
			internalMc = new AnimatorMovieClip(anim, spriteRenderer);	
			return;		
		}
	}
	
	/// <summary>
	/// Reports whether a backend can be resolved; reading InternalMc triggers that resolution as a
	/// side effect.
	/// </summary>
	public bool traceInternal(){
		if(InternalMc != null){
			return true;
		}else{
			return false;
		}
	}

	public string CurrentSequence{
		get{
			return InternalMc.GetCurrentSequence();
		}
	}
	
	public bool Visible{
		get{
			return InternalMc.GetVisible();
		}
		set{			
			// Only an actual change triggers re-evaluation, so setting the same value again does
			// nothing.
			if ( userSetVisibility != value ){
				userSetVisibility = value;
				EvaluateFinalVisibility();
			}			
		}
	}
	
	public float GetNormalizedTime () {
		// This member, isCurrentSequenceComplete and isSequenceComplete read the field directly
		// rather than InternalMc, so they need the backend already resolved by Awake or by an
		// earlier InternalMc access.
		return internalMc.GetNormalizedTime();
	}
	
	public bool isCurrentSequenceComplete{
		get{
			return internalMc.IsCurrentSequenceComplete();
		}
	}

	/// <summary>
	/// Resolves the backend lazily, so forwarding calls work even before Awake has run, for example
	/// on a component added to an inactive object.
	/// </summary>
	public IMovieClipInternal InternalMc {
		get {			
			if(internalMc == null)
				setInternalMc();
			return internalMc;
		}
	}
	
	public bool isSequenceComplete(string sequenceName){
		return internalMc.IsSequenceComplete(sequenceName);
	}
	
	public void setSequence(string animationName, bool loop = false, bool allowRestart = true ){
		// The stored name is what GetCurrentSequenceName returns, whereas CurrentSequence asks the
		// backend, and the Animator backend answers with an empty string.
		framesSinceSequenceSet = minFramesInASequence;
		InternalMc.setSequence(animationName, loop, allowRestart);
		currentSequenceName = animationName;
	}

	public void setSymbol(string symbolId, string symbolValue, bool permanent=false, string[] extraValuesToKeep=null){
		InternalMc.setSymbol(symbolId, symbolValue, permanent, extraValuesToKeep);
	}
		
	public void tintSymbol(string symbolId){
		InternalMc.tintSymbol(symbolId);
	}
	
	public void AdjustColor(string symbolId, float hueOffset, float saturationAdjustment=0f, float brightnessAdjustment=0f, bool skipInvisibleObjects=true, string[] onlyObjectsWithTheseRootInstances=null ){
		InternalMc.AdjustColor(symbolId, hueOffset, saturationAdjustment, brightnessAdjustment, skipInvisibleObjects, onlyObjectsWithTheseRootInstances);
	}
	
	public void gotoAndPlay(uint frameNumber){
		InternalMc.gotoAndPlay(frameNumber);
	}
	
	public void gotoAndStop(uint frameNumber){		
		InternalMc.gotoAndStop(frameNumber);		
	}
	
	public uint currentFrame(){
		return InternalMc.GetCurrentFrame();
	}
	
	public uint GetNumFrames(){
		return InternalMc.GetNumFrames();
	}
	
	public bool hasSequence(string sequenceName){
		return InternalMc.hasSequence(sequenceName);
	}
	
	public void DontPlayAutomatically(){
		InternalMc.DontPlayAutomatically();
	}
	
	public void FaceRight(){		
		// The facing flag is stored here as well, so IsFacingRight reflects the last call whatever
		// the backend does with it.
		_faceRight = true;
		InternalMc.FaceRight();
	}
	
	public void FaceLeft(){		
		_faceRight = false;
		InternalMc.FaceLeft();
	}
		
	public uint CantFrames(){
		return InternalMc.CantFrames();
	}
	
	public void enableMovieClip(){
		InternalMc.EnableMovieClip();
	}
	
	public void DisableOnAwake(){
		InternalMc.DisableOnAwake();
	}
	
	public string[] getSequences(){		
		return InternalMc.getSequences();
	}
	
	public void DebugMC(){
		InternalMc.DebugMC();
	}
	
	public void PauseAnimation(){
		InternalMc.PauseAnimation();
	}
	
	public void ResumeAnimation(){
		InternalMc.ResumeAnimation();
	}

	public void CacheSymbols(string symbolId){
		InternalMc.CacheSymbols(symbolId);
	}

	/// <summary>
	/// An existing MovieClip is reused, so calling Create twice on the same object never adds a
	/// second component.
	/// </summary>
	public static MovieClip Create(GameObject baseGObj){
		MovieClip mc = baseGObj.GetComponent<MovieClip>();
		if(mc == null){
			mc = baseGObj.AddComponent<MovieClip>();
		}
		return mc;
	}
}
