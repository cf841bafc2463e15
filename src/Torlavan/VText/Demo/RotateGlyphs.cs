using UnityEngine;

namespace Torlavan.VText.Demo
{
    public class RotateGlyphs : MonoBehaviour
    {
        /// <summary>
        /// the transform of this game object
        /// </summary>
        private Transform _transform;

        /// <summary>
        /// if true, a clockwise rotation is chosen
        /// </summary>
        public bool Clockwise;
        /// <summary>
        /// the speed of the rotation
        /// </summary>
        [Tooltip("the speed of the rotation")]
        public float RotationSpeed = 0.5f;
        /// <summary>
        /// our renderer component
        /// </summary>
        private Renderer _renderer;

        void Start()
        {
            // The transform component is always at the same game object
            _transform = transform;
            // Get the renderer component if we have any...
            _renderer = GetComponent<Renderer>();
        }

        void Update()
        {
            // rotate only if we have any renderer attached (any glyph)
            if (GetComponent<Renderer>() != null)
            {
                // rotate 
                _transform.RotateAround(_renderer.bounds.center, Vector3.up, (RotationSpeed) * (Clockwise ? 1 : -1));
            }
        }
    }
}
