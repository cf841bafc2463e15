/*
 * Creates a child object that carries a Spine SkeletonAnimation and later hands it the skeleton
 * data asset. InstantiateAnimation must run first, unless a SkeletonAnimation already exists among
 * the children, which SetSkeletonDataAsset falls back to finding.
 */
using UnityEngine;
using Spine.Unity;

public class AnimatorMovieClipContainer : MonoBehaviour{
	public string animationId = string.Empty;
	private SkeletonDataAsset skDataAsset;
	private SkeletonAnimation skeletonAnimation;

	public SkeletonDataAsset SkDataAsset{
		get{return skDataAsset;}
		set{skDataAsset = value;}
	}

	public void InstantiateAnimation(){

		// The MovieClip added here later resolves the child SkeletonAnimation as its animation
		// backend.
		if(GetComponent<MovieClip>() == null){

			gameObject.AddComponent<MovieClip>();
		}

		GameObject skeletonData = new GameObject();

		skeletonData.transform.SetParent(transform);

		// For an animationId of "hero" the child is named "hero_SkeletonData".
		skeletonData.transform.name = animationId+"_SkeletonData";

		skeletonData.AddComponent<MeshFilter>();

		skeletonData.AddComponent<MeshRenderer>();

		skeletonAnimation = skeletonData.AddComponent<SkeletonAnimation>();
	}

	public void SetSkeletonDataAsset(){

		if(skeletonAnimation == null){
			skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
		}

		skeletonAnimation.skeletonDataAsset = skDataAsset;
	}
}
