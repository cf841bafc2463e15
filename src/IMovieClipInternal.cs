using UnityEngine;

/// <summary>
/// Backend behind a MovieClip: SpineMovieClip for Spine skeletons, AnimatorMovieClip for an
/// Animator with a SpriteRenderer. MovieClip forwards every call to the one it picked.
/// </summary>
public interface IMovieClipInternal{
	string GetCurrentSequence();
	bool GetVisible();
	void SetVisible(bool value);
	float GetNormalizedTime();
	bool IsCurrentSequenceComplete();
	bool IsSequenceComplete(string sequenceName);
	void setSequence(string animationName, bool loop = false, bool allowRestart = true);
	void setSymbol(string symbolId, string symbolValue, bool permanent=false, string[] extraValuesToKeep=null);
	void tintSymbol(string symbolId);
	void AdjustColor(string symbolId, float hueOffset, float saturationAdjustment=0f, float brightnessAdjustment=0f, bool skipInvisibleObjects=true, string[] onlyObjectsWithTheseRootInstances=null);
	void gotoAndPlay(uint frameNumber);
	void gotoAndStop(uint frameNumber);
	uint GetCurrentFrame();
	uint GetNumFrames();
	bool hasSequence(string sequenceName);
	void DontPlayAutomatically();
	void FaceRight();
	void FaceLeft();
	uint CantFrames();
	void EnableMovieClip();
	void DisableOnAwake();
	string[] getSequences();
	void DebugMC();
	void PauseAnimation();
	void ResumeAnimation();
	void CacheSymbols(string symbolId);
	GameObject GetGameObject();
}
