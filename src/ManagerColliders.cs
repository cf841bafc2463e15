/*
 * Passes every trigger entry on this object's collider to SimpleGameManager.OnBoundsTrigger.
 */
using UnityEngine;

public class ManagerColliders : MonoBehaviour {

    private void OnTriggerEnter(Collider other)
    {
        SimpleGameManager.Instance.OnBoundsTrigger(other);
    }

}
