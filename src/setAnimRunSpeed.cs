/*
 * On entering a state, calls a speed setter on the AnimationDemo of the Human found on the
 * animator's parent, chosen by opcion, and only while activado is true.
 */
using UnityEngine;

public class setAnimRunSpeed : StateMachineBehaviour
{
    [Header("1.Still   2.Walking   3.Jogging   4.Running")]
    //Define speeds through inspector
    [SerializeField]
    int opcion;
    bool activado = false;



    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (activado)
        {
            // Values map 4 to run, 5 to setSpeed(3), 3 to jog and 2 to walk; 1 and any other value
            // change nothing.
            if (opcion == 4)
            {
                // The animator must sit on a child of the object that carries Human.
                animator.transform.parent.GetComponent<Human>().AnimationDemo.setSpeedToRun();
            }
            else if (opcion == 5)
            {
                animator.transform.parent.GetComponent<Human>().AnimationDemo.setSpeed(3);
            }

            else if (opcion == 3)
            {
                animator.transform.parent.GetComponent<Human>().AnimationDemo.setSpeedToJog();
            }

            else if (opcion == 2)
            {
                animator.transform.parent.GetComponent<Human>().AnimationDemo.setSpeedToWalk();
            }
            else
            {
                
            }
        }



    }
}
