using UnityEngine;

public class ContainerArea : MonoBehaviour
{
    /// <summary>
    /// The ball follows this point while it is inside the larger collider.
    /// </summary>
    [SerializeField] private Transform followPoint; //punto de seguimiento que usará el balón mientras este esta adentro del collider principal
    //mas grande.
    [SerializeField] private bool isWalking; //variable determinará true o false de que la durante esta transicion el controlador debe
    //proseguir caminando o comenzar a correr.

    void Start()
    {
    }

    void Update()
    {
    }


    /// <summary>
    /// A ball entering the area stops following its player.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        //Si el balón entra dentro del rango se le dice que deje de seguir al player
        if (other.tag == "Ball")
        {
            other.GetComponent<Ball>().ballPlayerFollow.StopFollow();
        }
    }

    public void OnTriggerExit(Collider other)
    {
        //si el balón sale del area
        if (other.tag == "Ball")
        {
            Rigidbody rb = other.GetComponent<Rigidbody>();
            // Speed is set to zero before following starts again, so the ball does not carry its
            // exit speed.
            rb.velocity = Vector3.zero;
            BallPlayerFollow b = other.GetComponent<Ball>().ballPlayerFollow;
            if (isWalking)
            {
                b.StartFollowWalking();
            }
            else
            {
                b.InitiateFollow(); 
                    
            }
        }
    }
}
