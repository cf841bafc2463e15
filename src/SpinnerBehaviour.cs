/*
 * Moves a cube in a horizontal circle around OriginalPosition once it is woken. Initialize stores
 * the path, sets the cube's authority index to the client's and leaves the cube asleep; Wakeup
 * starts the spin and has the context take authority over the cube.
 */
using UnityEngine;

// This manages a spinning Cube
public class SpinnerBehaviour : PlayerBehaviour 
{   
    public enum SpinnerState
    {
        Sleeping,
        Spinning
    }

    public SpinnerState State;

    public Vector3 OriginalPosition;

    public int ClientIndex;
    public NetworkInfo SpinnerNetworkInfo;
    public MultiplayerContext CurrentContext;

    public float Theta;
    public float Radius;
    public float AngularVelocity;

    public void Initialize(MultiplayerContext context, int clientIndex, Vector3 originalPosition, float theta, float radius, float angularVelocity)
    {
        CurrentContext = context;

        ClientIndex     = clientIndex;
        OriginalPosition = originalPosition;
        Theta            = theta;
        Radius           = radius;
        AngularVelocity  = angularVelocity;

        // Get a Handle on the NetworkInfo so that we can change the authority index
        SpinnerNetworkInfo = gameObject.GetComponent<NetworkInfo>();
        SpinnerNetworkInfo.SetAuthorityIndex(clientIndex);

        State = SpinnerState.Sleeping;
    }

    public override void Wakeup()
    {
        State = SpinnerState.Spinning;
        CurrentContext.TakeAuthorityOverObject(SpinnerNetworkInfo);
    }

    private void Update()
    {
        switch (State)
        {
            case SpinnerState.Sleeping:
                {
                    // Just Sit
                    break;
                }
            case SpinnerState.Spinning:
                {
                    // Theta grows by AngularVelocity radians on each Update, and the offset is
                    // (cos, 0, sin) times Radius. With Radius 2, Theta 0 gives (2, 0, 0) and Theta
                    // π/2 gives (0, 0, 2).
                    Theta += AngularVelocity;
                    var c = Mathf.Cos(Theta);
                    var s = Mathf.Sin(Theta);
                    Vector3 AddPosition = new Vector3(c, 0, s) * Radius;
                    
                    Vector3 position = OriginalPosition + AddPosition;
                    // y comes from the current transform, so the circle never changes height.
                    position.y = gameObject.transform.position.y;

                    gameObject.transform.position = position;
                    break;
                }
        }
    }
}
