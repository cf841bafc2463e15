/*
 * Rotates the object about its local Y axis by rotationSpeed degrees per second.
 */
using UnityEngine;

public class SpinY : MonoBehaviour
{
    public float rotationSpeed;

    void Start ()
    {
    }

    void Update ()
    {
        transform.Rotate(0, Time.deltaTime * rotationSpeed, 0, Space.Self);
    }
}
