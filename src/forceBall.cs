using UnityEngine;

/// <summary>
/// Holds Inspector references only; this class has no logic.
/// </summary>
public class forceBall : MonoBehaviour {
	public Ball ball;
	public Transform gp;
	public InstantiateTPose tpose;
	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}
}
