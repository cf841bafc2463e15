using UnityEngine;

public class CameraResize : MonoBehaviour
{
    public AnimationCurve curve;

    // Start is called before the first frame update
    void Start()
    {
        Camera cam = GetComponent<Camera>();
        float aspect = (float)Screen.width / (float)Screen.height;
        // The curve maps the aspect ratio to the viewport's x offset. Example: 16:9 gives 1.78.
        cam.rect = new Rect(curve.Evaluate(aspect), 0f, 1f, 1f);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
