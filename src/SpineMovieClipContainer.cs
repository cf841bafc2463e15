/*
 * Creates a child object that holds a Spine SkeletonAnimation, with a MeshFilter and MeshRenderer
 * for drawing it, and later assigns that component its SkeletonDataAsset. SetSkeletonDataAsset
 * depends on InstantiateAnimation having run, or on a SkeletonAnimation already existing in the
 * children.
 */
using UnityEngine;


using Spine.Unity;

public class SpineMovieClipContainer : MonoBehaviour{
	public string animationId = string.Empty;
	private SkeletonDataAsset skDataAsset;
	private SkeletonAnimation skeletonAnimation;	
		
	public SkeletonDataAsset SkDataAsset{
		get{return skDataAsset;}
		set{skDataAsset = value;}
	}

	public void InstantiateAnimation(){

		// Makes sure a MovieClip is present, which then resolves the child SkeletonAnimation as
		// its backend.
		if(GetComponent<MovieClip>() == null){

			gameObject.AddComponent<MovieClip>();
		}

		GameObject skeletonData = new GameObject();

		skeletonData.transform.SetParent(transform);

		skeletonData.transform.name = animationId+"_SkeletonData";

		skeletonData.AddComponent<MeshFilter>();

		skeletonData.AddComponent<MeshRenderer>();

		skeletonAnimation = skeletonData.AddComponent<SkeletonAnimation>();
	}

	public void SetSkeletonDataAsset(){

		// Falls back to searching the children when InstantiateAnimation was not called on this
		// instance.
		if(skeletonAnimation == null){
			skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
		}

		skeletonAnimation.skeletonDataAsset = skDataAsset;
	}
}
