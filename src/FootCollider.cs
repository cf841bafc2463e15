using UnityEngine;

/// <summary>
/// isMainFeet is serialized so it can be set per foot in the Inspector.
/// </summary>
public class FootCollider : MonoBehaviour
{
    [SerializeField] bool isMainFeet = true;

    // Use this for initialization
    void Start () {
		
	}

    // Update is called once per frame
    void Update () {
		
	}
}
