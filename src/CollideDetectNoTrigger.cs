/*
 * Passes collisions of a non-trigger collider to the assigned CollideDetect's handling.
 */
using UnityEngine;

public class CollideDetectNoTrigger : MonoBehaviour
{
    public CollideDetect collideDetect;

    void OnCollisionEnter(Collision collision)
    {

        collideDetect.OnTriggerEnter(collision.collider);
    }
}
