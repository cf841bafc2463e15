/*
 * Each frame, moves every child vertically by Amplitude * sin(x + FrequencyFactor * π * time),
 * added to the current y, so the sine sets the per-frame step. Example: x = 0 at time 0.5 with
 * factor 1 gives sin(π/2) = 1, a 0.02 rise.
 */
using UnityEngine;

namespace Torlavan.VText.Demo
{
    public class AnimGlyphs : MonoBehaviour
    {
        public float Amplitude = 0.02f;
        public float FrequencyFactor = 1f;

        void Update()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                float arg = child.localPosition.x + FrequencyFactor * Mathf.PI * Time.time;
                child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y + Mathf.Sin(arg) * Amplitude, child.localPosition.z);
            }
        }
    }
}
