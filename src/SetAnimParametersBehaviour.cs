/*
 * On entering an animator state, writes the configured integer and bool parameters into the
 * animator and clears the listed triggers. Names and values are parallel arrays matched by
 * position, so pNames[2] receives pValues[2].
 */
using UnityEngine;

[System.Serializable]
class IntPropertyToSet
{
    public string name;
    public int value;


}


[System.Serializable]
class BoolPropertyToSet
{
    public string name;
    public bool value = true;

}

public class SetAnimParametersBehaviour : StateMachineBehaviour
{

    [SerializeField]
    string[] pNames;

    [SerializeField]
    int[] pValues;

    [SerializeField]
    string[] boolNames;

    [SerializeField]
    bool[] boolValues;

    [SerializeField]
    string[] resetTriggerNames;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {



        // A length mismatch logs an error and returns at once, so the bool values and the trigger
        // resets are skipped as well.
        if (pNames.Length != pValues.Length)
        {
            Debug.LogError(" las .lenghts del param behaviour no son iguales");
            return;
        }
        for (int i = 0; i < pNames.Length; i++)
        {
            animator.SetInteger(pNames[i], pValues[i]);
        }


        if (boolNames.Length != boolValues.Length)
        {
            Debug.LogError(" las .lenghts de bools en behaviour no son iguales");
            return;
        }

        for (int i = 0; i < boolNames.Length; i++)
        {
            animator.SetBool(boolNames[i], boolValues[i]);
        }

 
        // Resetting runs last and needs no paired array; each name simply clears that trigger.
        for (int i = 0; i < resetTriggerNames.Length; i++)
        {
            animator.ResetTrigger(resetTriggerNames[i]);
        }
    }
}
