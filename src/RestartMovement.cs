using UnityEngine;
using System;

public class RestartMovement : StateMachineBehaviour {

    private Func<Vector3> previewsFunc;
    private Human human;

    [SerializeField]private bool stopOnEnter = true;
    [SerializeField]private bool startOnExit = true;

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Assumes the Animator sits on a child of the Human object.
        if(!human)
            human = animator.transform.parent.GetComponent<Human>();
        if (stopOnEnter) {
            // Saves the current move function so exit can restore it after StopMovement replaces
            // it.
            previewsFunc = human.Mover.MoveFunction;
            human.Mover.StopMovement();
            Debug.Log("STOP");
        }
    }

	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if(startOnExit){
            // If stopOnEnter is false, previewsFunc may be unset here.
            human.Mover.MoveFunction = previewsFunc;
            human.AnimationDemo.AllowRotation();
        }
           
    }
}
