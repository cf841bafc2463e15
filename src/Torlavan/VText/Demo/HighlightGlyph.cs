/*
 * Sets the glyph's material color to HighlightColor while the mouse is over it, and restores the
 * color cached in Start on exit. Unity sends these mouse events only to objects with a Collider.
 */
using UnityEngine;

namespace Torlavan.VText.Demo
{
    public class HighlightGlyph : MonoBehaviour
    {
        private Renderer _renderer;

        private Color _defaultColor;

        [Tooltip("the color of the glyph if the mouse is over")]
        public Color HighlightColor = Color.red;

        void Start()
        {
            _renderer = GetComponent<Renderer>();

            if (_renderer != null)
            {
                _defaultColor = _renderer.material.color;
            }
        }
        
        void OnMouseEnter()
        {
            _renderer.material.color = HighlightColor;
        }

        void OnMouseExit()
        {
            _renderer.material.color = _defaultColor;
        }
    }
}
