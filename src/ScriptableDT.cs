using Spine.Unity;
using UnityEngine;

/// <summary>
/// A coach (DT): name and Spine figure (skeleton, skin and the animations one of which is picked
/// at random). Loaded from Resources "DTs" and referenced by ScriptableCountry.DT.
/// </summary>
public class ScriptableDT : ScriptableObject
{
	public int ID;
	public string DTName;
	public SkeletonDataAsset DTSkeleton;
	public string Skin;
	public string[] Animations;
}
