/*
 * On each animator state entry, writes the state info's string form to the parent Human's
 * animation demo.
 */
using UnityEngine;

public class UpdateAnimationState : StateMachineBehaviour {
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        var human = animator.transform.parent.GetComponent<Human>();
        human.AnimationDemo.CurrentStateName = stateInfo.ToString();
    }
}
