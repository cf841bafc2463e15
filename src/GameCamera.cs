/*
 * Places the main camera either by hand or by following the ball. In manual mode, LateUpdate reads
 * the main human input: holding R1 rotates and holding L1 pans across the world x and y axes.
 * Otherwise the vertical stick zooms an orthographic camera or moves a perspective camera forward
 * and back. In automatic mode, the ball's position inside the court bounds is mapped onto
 * positions between bottomLeftPosition and topLeftPosition.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour
{
    private Camera mainCamera;
    private bool manualCamera = false;

    [DebuggablePropertyFloat("[CAMERA]Field of View", 1, 179, 0.25f)]
    public float FieldOfView
    {
        get { return mainCamera.fieldOfView; }
        set { mainCamera.fieldOfView = value; }
    }

    [DebuggablePropertyBool("[CAMERA]Manual Camera")]
    public bool ManualCamera
    {
        get { return manualCamera; }
        set { manualCamera = value; }
    }

    [DebuggableFloat("[CAMERA]Camera Speed", 0, 30, 0.2f)]
    public float speed = 1;
    [DebuggableFloat("[CAMERA]Camera Rotation Speed", 0, 30, 0.2f)]
    public float rotationSpeed = 1;

    public Vector3 bottomLeftPosition = new Vector3();
    public Vector3 topLeftPosition = new Vector3();

    private void Awake()
    {
        mainCamera = this.GetComponent<Camera>();
    }

    void Start () {
		
	}

    private void LateUpdate()
    {
        if (manualCamera)
        {
            if (SimpleGameManager.Instance.MainHumanInput.GetButton("R1"))
            {
                // The horizontal stick yaws around world up, and the vertical stick pitches around
                // world right with its sign inverted.
                Vector3 rot = Vector3.up * SimpleGameManager.Instance.MainHumanInput.GetAxis("Camera Horizontal") - Vector3.right * SimpleGameManager.Instance.MainHumanInput.GetAxis("Camera Vertical");

                transform.Rotate(rot * rotationSpeed * Time.deltaTime, Space.World);
            }
            else if (SimpleGameManager.Instance.MainHumanInput.GetButton("L1"))
            {
                Vector3 dir = Vector3.right * SimpleGameManager.Instance.MainHumanInput.GetAxis("Camera Horizontal") + Vector3.up * SimpleGameManager.Instance.MainHumanInput.GetAxis("Camera Vertical");

                transform.Translate(dir * speed * Time.deltaTime, Space.World);
            }
            else
            {
                if (mainCamera.orthographic)
                {
                    Vector3 dir = Vector3.right * SimpleGameManager.Instance.MainHumanInput.GetAxis("Camera Horizontal");

                    transform.Translate(dir * speed * Time.deltaTime, Space.World);

                    // Pushing the vertical stick up shrinks orthographicSize, which zooms in.
                    mainCamera.orthographicSize -= SimpleGameManager.Instance.MainHumanInput.GetAxis("Camera Vertical") * speed * Time.deltaTime;
                }
                else
                {
                    Vector3 dir = Vector3.right * SimpleGameManager.Instance.MainHumanInput.GetAxis("Camera Horizontal") + Vector3.forward * SimpleGameManager.Instance.MainHumanInput.GetAxis("Camera Vertical");

                    transform.Translate(dir * speed * Time.deltaTime, Space.World);
                }
            }
        }
        else
        {
            float xPerc = (SimpleGameManager.Instance.Ball.transform.position.x - SimpleGameManager.Instance.courtBoundsBottomLeft.position.x) / (SimpleGameManager.Instance.courtBoundsTopRight.position.x - SimpleGameManager.Instance.courtBoundsBottomLeft.position.x);
            // The right edge mirrors bottomLeftPosition.x, so the camera path is centred on world
            // x = 0; a ball halfway across the court gives xPerc 0.5 and a camera x of 0.
            float newXPos = Mathf.Lerp(bottomLeftPosition.x, -bottomLeftPosition.x, xPerc);

            // Court depth drives both camera height and depth. Mathf.Lerp clamps its factor to
            // 0..1, so a ball beyond the bounds holds the camera at the end positions.
            float zPerc = (SimpleGameManager.Instance.Ball.transform.position.z - SimpleGameManager.Instance.courtBoundsBottomLeft.position.z) / (SimpleGameManager.Instance.courtBoundsTopRight.position.z - SimpleGameManager.Instance.courtBoundsBottomLeft.position.z);

            float newYPos = Mathf.Lerp(bottomLeftPosition.y, topLeftPosition.y, zPerc);
            float newZPos = Mathf.Lerp(bottomLeftPosition.z, topLeftPosition.z, zPerc);

            transform.position = new Vector3(newXPos, newYPos, newZPos);
        }
    }
}
