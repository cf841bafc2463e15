/*
 * Moves the camera back and forth along x between leftLimit and rightLimit at a speed scaled by
 * frame time.
 */
using UnityEngine;

public class CameraIntro : MonoBehaviour
{
    bool goingRight;
    public float introCameraSpeed;
    public int rightLimit = 71;
    public int leftLimit = -71;
    // Start is called before the first frame update
    void Start(){
        goingRight = true;
    }
    void Update()
    {

        if(goingRight){
            if(transform.position.x < rightLimit){
                transform.Translate(Vector3.right * (introCameraSpeed) * Time.deltaTime * 25.281406f);
            } else {
                // Direction flips on the first frame at or past a limit, so the camera can
                // overshoot it by up to one frame's step.
                goingRight = false;
            }
        }else{
            if(transform.position.x > leftLimit){
                transform.Translate(Vector3.left * (introCameraSpeed) * Time.deltaTime * 25.281406f);}
            else {
                goingRight = true;
            }
        }
    }
}
