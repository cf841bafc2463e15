/*
 * Each LateUpdate queues a delegate through Loom.QueueOnMainThread. The delegate reads the local
 * long time string and assigns RenderText only when it differs from the last one, so the text
 * changes at most once per displayed second.
 */
using UnityEngine;
using System;
using Torlavan.VText;

namespace Torlavan.VText.Demo
{
    public class TimeTexter : MonoBehaviour
    {
        VTextInterface vti;
        string timeString = string.Empty;
        // Use this for initialization
        void Start()
        {
            vti = GetComponent<VTextInterface>();
        }

        void LateUpdate()
        {
            Loom.QueueOnMainThread(() =>
            {
                if (null != vti)
                {
                    string timeNow = DateTime.Now.ToLongTimeString();
                    if (timeNow != timeString)
                    {
                        timeString = timeNow;
                        vti.RenderText = timeString;
                    }
                }
            });
        }
    }
}
