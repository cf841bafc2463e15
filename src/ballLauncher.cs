/*
 * On each left click, spawns a ball at the cannon base and shoots it toward the cannon at speed
 * power.
 */
using UnityEngine;

public class ballLauncher : MonoBehaviour
{
    public GameObject prefab;
    public GameObject canon;
    public GameObject canonBase;
    public BallPhysics physics;
    public float power = 2;
    void Update(){
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = new Ray (canonBase.transform.position, canon.transform.position - canonBase.transform.position);
             GameObject ball = Instantiate(prefab,canonBase.transform.position,Quaternion.identity);
             Rigidbody rb = ball.GetComponent<Rigidbody>();
             physics.ball = ball.GetComponent<Ball>();
            // Handing the new ball to BallPhysics and restarting its Start applies the tuned drag
            // and materials to this ball half a second after launch.
            StartCoroutine(physics.Start());
             if (rb != null)
             {
                rb.velocity = ray.direction * power;
             }
        }
    }
}
