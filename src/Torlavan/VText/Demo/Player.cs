/*
 * On left-button release, unless the pointer is over a UI element, spawns BallPrefab
 * BallSpawnOffset units from this object's position along the main camera's ray through the mouse.
 * It then pushes the ball's Rigidbody, if any, along that ray scaled by BallSpeed, and destroys
 * the ball after BallLifeTime seconds. This needs a current EventSystem and a camera tagged
 * MainCamera.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Torlavan.VText.Demo
{
    public class Player : MonoBehaviour
    {
        [Tooltip("the prefab of the ball")]
        public GameObject BallPrefab;

        [Tooltip("The offset of the ball from the camera center into the shooting direction when it is spawned")]
        public float BallSpawnOffset = 3.0f;
        [Tooltip("The speed of the ball")]
        public float BallSpeed = 1000.0f;
        [Tooltip("The lifetime of the ball until it is destroyed")]
        public float BallLifeTime = 5.0f;

        void Start()
        {

        }

        void Update()
        {
            if (Input.GetMouseButtonUp(0))
            {
                if (EventSystem.current.IsPointerOverGameObject()) return;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                GameObject ball = (GameObject)Instantiate(BallPrefab, transform.position + ray.direction * BallSpawnOffset, transform.rotation);
                Rigidbody rb = ball.GetComponent<Rigidbody>();
                if (rb != null)
                {
                    rb.AddForce(ray.direction * BallSpeed);
                }
                Destroy(ball, BallLifeTime);
            }
        }
    }
}
