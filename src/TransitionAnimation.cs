using UnityEngine;
using UnityEngine.Events;

public class TransitionAnimation : MonoBehaviour {

    public UnityEvent onEndEvent;
    public UnityEvent onMediumEvent;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Relays to whatever transitionVideo.PlayTransition added to onEndEvent and onMediumEvent.
    /// </summary>
    public void OnEnd()
    {
        onEndEvent.Invoke();
    }
    public void OnMedium()
    {
        onMediumEvent.Invoke();
    }
}
