using UnityEngine;

/// <summary>
/// A stadium: the prefab that stadiumManager instantiates and its post-processing profile. Loaded
/// from Resources "Stadiums/&lt;name&gt;"; the asset name picks the weather commentary.
/// </summary>
public class ScriptableStadium : ScriptableObject
{
	public GameObject stadiumNormalPrefab;
	public UnityEngine.PostProcessing.PostProcessingProfile stadiumNormalPostProc;
}
