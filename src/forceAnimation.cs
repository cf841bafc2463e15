using UnityEngine;

/// <summary>
/// Plays the named state at once with no blend, on Start and whenever Animate is called.
/// </summary>
public class forceAnimation : MonoBehaviour {

	public string animation;
	private Animator animator;
	// Use this for initialization
	void Start () {
		animator = gameObject.GetComponent<InstantiateTPose> ().animator;
		Animate ();
	}
	public void Animate(){
		// The animator is looked up again if it was not ready at Start.
		if (animator == null) {
			animator = gameObject.GetComponent<InstantiateTPose> ().animator;
		}
		animator.CrossFade (animation, 0.0f);
	}
	// Update is called once per frame
	void Update () {
		
	}

}
