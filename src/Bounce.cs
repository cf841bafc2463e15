/*
 * Moves the object back and forth between PointA and PointB at speed units per second, heading to
 * PointA first.
 */
using UnityEngine;

public class Bounce : MonoBehaviour
{

    public Transform PointA, PointB;
    public float speed;
    Transform currentPoint;

	// Use this for initialization
	void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
    {
        float step = speed * Time.deltaTime;
        if (currentPoint == null) {
            currentPoint = PointA;
        }

        float distance = Vector3.Distance(transform.position, currentPoint.position);
        // Switching targets within 0.1 units means the object never needs an exact float match
        // before turning back toward the other point.
        if(distance < 0.1)
        {
            if (currentPoint == PointA) {
                currentPoint = PointB;
            } else {
                currentPoint = PointA;
            }
        }
        transform.position = Vector3.MoveTowards(transform.position, currentPoint.position, step);

    }

}
