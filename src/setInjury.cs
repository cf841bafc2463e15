/*
 * State machine behaviour whose OnStateEnter override is empty, so entering a state does nothing.
 */
using UnityEngine;

public class setInjury : StateMachineBehaviour
{
      override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

       
    }

}
