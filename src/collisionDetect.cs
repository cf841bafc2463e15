/*
 * Cuts the game ball's speed to a tenth whenever it hits this object, so 20 becomes 2, and logs
 * the squared speed.
 */
using UnityEngine;

public class collisionDetect : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.gameObject == SimpleGameManager.Instance.Ball.gameObject){
            
            SimpleGameManager.Instance.Ball.Rb.velocity *= 0.1f;    
            Debug.Log(" sqr "+ SimpleGameManager.Instance.Ball.Rb.velocity.sqrMagnitude);
        }
    }
}
