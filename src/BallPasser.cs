using System;
using UnityEngine;
using Network;

/// <summary>
/// Update the speed of the ball toward a target
/// </summary>
public class BallPasser: PlayerBehaviour
{
    // The two states that the ball and the passer have to be in in order to proceed, so that the transfer of locales
    // is deterministic
    public enum PasserState{
    	Sleeping,
    	Getting,
    	Passing,
    	Returning
	}

    public PasserState State;

    // The ball and its properties
    public GameObject Ball;
	public float Acceleration; // Add some acceleration, rather than fixed velocity
	public float Velocity;
	public float MaxVelocity;
	public Vector3 OriginalPosition, Target;

	protected Rigidbody Rigidbody;
    protected const float Threshold = 0.2f;
    protected const float BallThreshold = 0.4f;

    public float Thrust;

    // Who is passing. Not sure what else we tie to it other than who takes ownership over the cube.
    public int ClientIndex;

    // Which message to talk about who owns the ball/passer
	public NetworkInfo BallNetworkInfo;
	public NetworkInfo PasserNetworkInfo;

	// The context passes ownership messages
	public NetworkTestContext CurrentContext;

	private Material idleMaterial;
	private Material gettingMaterial;

    public void Initialize(NetworkTestContext context, int clientIndex, GameObject ball, Vector3 originalPosition, Vector3 target)
    {
		CurrentContext = context;
		ClientIndex = clientIndex;
		this.Ball = ball;
		this.OriginalPosition = originalPosition;
		this.Target = target;
		BallNetworkInfo = this.Ball.GetComponent<NetworkInfo>();
		PasserNetworkInfo = gameObject.GetComponent<NetworkInfo>();

		// The authority is pre-set
		PasserNetworkInfo.SetAuthorityIndex(clientIndex);

		// Start at 0, act locally
		Acceleration = 0.02f + 0.02f * clientIndex;
		Velocity = 0.0f;
		MaxVelocity = 0.5f;

		// To send the ball
		Thrust = 7.0f;
		Rigidbody = this.Ball.GetComponent<Rigidbody>();

		// Start off being dormant, waiting for external message to wake all up
		this.State = PasserState.Sleeping;

		// character indicators
		gettingMaterial = Resources.Load<Material>("Green Cube Material");
		// Keeps the passer's starting material so it can be put back after the pass.
		idleMaterial = PasserNetworkInfo.smoothed.GetComponent<Renderer>().material;
    }

    public override void Wakeup()
    {
    	// Only need to transition to one state, then when passing, will pass to the next after some ODE threshold is reached
		this.State = PasserState.Getting;
    }

    private void Update()
    {
    	switch (this.State){
    		case PasserState.Sleeping:
    			break;
    		case PasserState.Getting:
    			// Indicate state of character
    			PasserNetworkInfo.smoothed.GetComponent<Renderer>().material = gettingMaterial;
    			
				PasserNetworkInfo.AnimationState = 1;

    			// Take authority over passer so that the gets start acting. Transition to getting when it's done
    			if (PasserNetworkInfo.GetAuthorityIndex() != CurrentContext.AuthorityIndex){
    				CurrentContext.TakeAuthorityOverObject(PasserNetworkInfo);
    			}

    			// Move toward the ball
    			Vector3 diff = new Vector3(Ball.transform.position.x, 0, Ball.transform.position.z) - gameObject.transform.position;
    			// Within 0.4 units it counts as reached, takes the ball's authority before kicking
    			// and resets the speed.
    			if (diff.magnitude < BallThreshold){
    				this.State = PasserState.Passing;
    				CurrentContext.TakeAuthorityOverObject(BallNetworkInfo);
    				Velocity = 0;
    				break;
    			} 

    			// Update velocity and position
	   			Velocity = Velocity <= 0 ? Acceleration: Velocity;
    			Velocity = Velocity < MaxVelocity ? Velocity * (1.0f + Acceleration) : MaxVelocity;
    			diff.Normalize();
    			diff *= Velocity;
    			diff.y = 0;
    			gameObject.transform.position += diff;
    			break;
			case PasserState.Passing:
				diff = Target - Ball.transform.position;
				diff.Normalize();
				// A single impulse on one frame; the pass then runs on physics alone.
				Rigidbody.AddForce(diff * Thrust, ForceMode.Impulse);
				this.State = PasserState.Returning;
    			// Takes the passer back so its return walk is owned here.
    			CurrentContext.TakeAuthorityOverObject(PasserNetworkInfo);
				break;
			case PasserState.Returning:
				diff = OriginalPosition - gameObject.transform.position;
				diff.y = 0;
				// Home counts as reached within 0.2 units.
				if (diff.magnitude < Threshold){
					// Unset indicator signs
					PasserNetworkInfo.smoothed.GetComponent<Renderer>().material = idleMaterial;
        			PasserNetworkInfo.AnimationState = 0;

					this.State = PasserState.Sleeping;
					Velocity = 0;

					// Pass ball back
					BallNetworkInfo.DetachCubeFromPlayer();
					// If the harness wakes players on input, it waits for that instead of chaining
					// to the next passer straight away.
					if (!CurrentContext.WakesNextPlayerOnInput){
						CurrentContext.WakeNextPlayer();
					}
					break;
				}
	   			Velocity = Velocity <= 0 ? Acceleration: Velocity;
    			Velocity = Velocity < MaxVelocity ? Velocity * (1.0f + Acceleration) : MaxVelocity;
    			diff.Normalize();
    			diff *= Velocity;
    			diff.y = 0;
    			gameObject.transform.position += diff;
				break;
			default:
				break;
    	}
    }
}
