/*
 * Declares a state machine behaviour that overrides no callbacks, so it adds no behaviour.
 */
using UnityEngine;

public class SetAnimState : StateMachineBehaviour
{
}
