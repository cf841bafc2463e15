/*
 * Relaunches the ball from its starting point every kickTime seconds and whenever space is
 * pressed. Each kick first disables every NetCloth in the scene, then sets the velocity to
 * kickVelocity or, with randomKick, to random values within plus or minus each max per axis.
 */
using UnityEngine;

public class ConfigRedManager : MonoBehaviour
{
	public Vector3 kickVelocity = new Vector3(10.0f, 2.0f, 1.0f);
	public Rigidbody ballRB;
	public float kickTime = 2.5f;

	private float counter;

	public Vector3 initialPosition;

	public bool randomKick = false;
	public float maxRandomX = 30;
	public float maxRandomY = 5;
	public float maxRandomZ = 10;

	// Use this for initialization
	void Start ()
	{
		counter = kickTime;

		// Replaces any inspector value with the ball's position at start, which every kick then
		// restores.
		initialPosition = ballRB.gameObject.transform.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown("space")) 
		{
			KickBall();
		}

		counter -= Time.deltaTime;

		// Pressing space does not reset the countdown, so timed kicks keep their own rhythm, every
		// 2.5 seconds by default.
		if (counter < 0)
		{
			counter = kickTime;
			KickBall();
		}
	}

	void KickBall()
	{
		NetCloth[] list;
		list = FindObjectsOfType<NetCloth> ();

		foreach (NetCloth nc in list)
		{
			nc.Disable ();
		}

		ballRB.transform.position = initialPosition;

		if (randomKick)
		{
			ballRB.velocity = new Vector3 (UnityEngine.Random.Range (-maxRandomX, maxRandomX), UnityEngine.Random.Range (-maxRandomY, maxRandomY), UnityEngine.Random.Range (-maxRandomZ, maxRandomZ));
		}
		else 
		{
			ballRB.velocity = this.kickVelocity;
		}
	}
}
