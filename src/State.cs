/*
 * Base state: Enter enables the component, and Leave disables it again.
 */
using UnityEngine;

public class State : MonoBehaviour {

    public virtual void Enter(FSMData data=null)
    {
        this.enabled = true;
    }

    public virtual void Leave()
    {
        this.enabled = false;
    }

}
