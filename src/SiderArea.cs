/*
 * Pulls a collider tagged Ball toward followPoint. Entering the trigger applies a force along the
 * offset, and each stay step then eases the ball's position there with SmoothDamp.
 */
using UnityEngine;

public class SiderArea : MonoBehaviour
{
    [SerializeField]
    Transform followPoint;

    Rigidbody rb;
    [SerializeField]
    float initialStrength = 200.0f;
    [SerializeField]
    float time = 0.2f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Ball")
        {
            rb = other.GetComponent<Rigidbody>();
            // With followPoint 2 units ahead and initialStrength 200, the force is 400 along that
            // direction.
            other.GetComponent<Rigidbody>().AddForce((followPoint.position - transform.position) * initialStrength);
        }
        
    }
    public void OnTriggerStay(Collider other)
    {
        if (other.tag == "Ball")
        {
            Vector3 velo = rb.velocity;
            other.transform.position = Vector3.SmoothDamp(other.transform.position, followPoint.position, ref velo, time);
        }

    }
}
