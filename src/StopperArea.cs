/*
 * Slows any "Ball"-tagged rigidbody inside this trigger, and on entry can push it toward
 * followPoint with force scaled by their distance.
 */
using UnityEngine;

public class StopperArea : MonoBehaviour {
	Rigidbody rb; 
	[SerializeField]
	Transform followPoint;
	[SerializeField]
	bool kickBack;
	[SerializeField]
	float stopValue = 0.7f;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnTriggerEnter(Collider other){
		if (other.tag == "Ball") {
			rb = other.GetComponent<Rigidbody>();
			if(kickBack){
				other.GetComponent<Rigidbody>().AddForce(((followPoint.position - transform.position))*200f);
			}
		}
		
	}
	public void OnTriggerStay(Collider other){
		if (other.tag == "Ball") {
			// rb comes from the latest OnTriggerEnter; each physics step scales velocity, so with
			// stopValue 0.7 a speed of 10 drops to 7, then 4.9.
			rb.velocity = rb.velocity * (stopValue);

		}
		
	}

}
