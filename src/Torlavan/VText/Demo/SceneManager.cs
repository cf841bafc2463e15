/*
 * Reset calls Rebuild(false) on each listed VTextInterface in order. The Unity editor also calls a
 * MonoBehaviour method named Reset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Torlavan.VText.Demo
{
    public class SceneManager : MonoBehaviour
    {
        [Tooltip("The vtexts which should be resetted")]
        public List<VTextInterface> VTexts;

        void Start()
        {

        }

        public void Reset()
        {
            foreach (VTextInterface vti in VTexts)
            {
                vti.Rebuild(false);
            }
        }
    }
}
