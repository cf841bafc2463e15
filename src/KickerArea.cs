/*
 * Pushes any collider tagged Ball along this object's forward axis: a full push of strength on
 * entering the trigger, then a twentieth of it (100 with the default 2000) on each physics step it
 * stays inside.
 */
using UnityEngine;

public class KickerArea : MonoBehaviour
{
	[SerializeField] bool updateShoot;
	[SerializeField] float strength = 2000f;

    // Use this for initialization
    void Start ()
    {
	
    }

    // Update is called once per frame
    void Update ()
    {
	
    }

    public void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Ball")
        {
            other.GetComponent<Rigidbody>().AddForce(transform.forward * strength);
        }
    }

    public void OnTriggerStay(Collider other)
    {
        if(other.tag == "Ball")
        {
            other.GetComponent<Rigidbody>().AddForce(transform.forward * strength / 20f);
        }
    }
}
