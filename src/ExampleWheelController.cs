/*
 * Spins a rigidbody around its local X axis while the up or down arrow is held. Each frame it
 * passes a clamped fraction of the spin rate to a material property, so a shader can draw motion
 * that matches the spin.
 */
using UnityEngine;
// Sample script to show how camera motion blur works with moving objects

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    private Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Caps the spin at 100 rad/s, which is the same 100 that the motion amount divides by.
        m_Rigidbody.maxAngularVelocity = 100;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);

        // Full spin maps to a magnitude of 1, with the sign flipped. For example, an x spin of -40
        // rad/s gives 0.4, which the clamp below sends as 0.25.
        var amount = -m_Rigidbody.angularVelocity.x / 100f;

        if (motionVectorRenderer != null)
        {
            // Renderer.material gives this renderer its own material instance, so other objects
            // that share the source material are unaffected.
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(amount, -0.25f, 0.25f));
        }
    }

    static class Uniforms
    {
        /// <summary>
        /// The property ID is looked up once and reused, so no string lookup is needed on each
        /// SetFloat.
        /// </summary>
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
}
