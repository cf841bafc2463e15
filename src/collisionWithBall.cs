/*
 * Slows the game ball when it touches this object's collider, scaling its velocity both when
 * contact starts and when it ends; a trigger exit only logs.
 */
using UnityEngine;

public class collisionWithBall : MonoBehaviour
{
    /// <summary>
    /// Factor applied to the velocity on each collision enter and exit; 1 leaves the speed
    /// unchanged.
    /// </summary>
    public float ballVelocityMultiplier = 0.1f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerExit(Collider other)
    {
        if(other.gameObject == SimpleGameManager.Instance.Ball.gameObject){
            Debug.Log(" choque con arco interno "+ SimpleGameManager.Instance.Ball.Rb.velocity);
        }
    }

    void OnCollisionEnter(Collision collision){
        if(collision.collider.gameObject == SimpleGameManager.Instance.Ball.gameObject){
            // Applied again in OnCollisionExit, so one touch scales the velocity twice: with 0.1,
            // a speed of 30 ends at 0.3.
            SimpleGameManager.Instance.Ball.Rb.velocity *= ballVelocityMultiplier;  
            Debug.Log(" choque con arco interno "+ SimpleGameManager.Instance.Ball.Rb.velocity);
        }
    }
    void OnCollisionExit(Collision collision)
    {
        if(collision.collider.gameObject == SimpleGameManager.Instance.Ball.gameObject){
            SimpleGameManager.Instance.Ball.Rb.velocity *= ballVelocityMultiplier;    
            Debug.Log(" choque con arco interno "+ SimpleGameManager.Instance.Ball.Rb.velocity);
        }
    }
}
