using UnityEngine;
using System.Collections;

namespace Torlavan.VText.Demo
{
    public class ColorChangeScript : MonoBehaviour
    {
        /// <summary>
        /// the name of the coroutine
        /// </summary>
        private const string COLOR_CHANGE_COROUTINE = "ChangeColor";
        /// <summary>
        /// the referenced mesh renderer
        /// </summary>
        private MeshRenderer _meshRenderer;

        [Tooltip("the duration of showing a random color before choosing the next one")]
        public float ColorDuration = 0.5f;

        /// <summary>
        /// Called on the frame when a script is enabled just before any of the Update methods is called the first time.
        /// </summary>
        private void Start()
        {
            // The renderer component is always at the same game object
            _meshRenderer = GetComponent<MeshRenderer>();
            // Without a MeshRenderer the coroutine never starts and the script does nothing.
            if (_meshRenderer != null)
            {
                // Start the color change coroutine
                StartCoroutine(COLOR_CHANGE_COROUTINE);
            }
        }
        /// <summary>
        /// color changing coroutine (endless loop)
        /// </summary>
        private IEnumerator ChangeColor()
        {
            // endless loop
            while (true)
            {
                // create a random color
                Color c = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 1f);
                // set the color of the referenced material
                _meshRenderer.material.color = c;
                // wait for x seconds, defined in the editor
                yield return new WaitForSeconds(ColorDuration);
            }
        }
    }
}
