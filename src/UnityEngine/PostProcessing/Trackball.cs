using System;
using UnityEngine;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Attribute used to specify that a field is a 3-way color wheel in the editor.
    /// </summary>
    public sealed class TrackballAttribute : PropertyAttribute
    {
        /// <summary>
        /// The name of the method to use when drawing the trackball in the editor.
        /// </summary>
        public readonly string method;

        /// <summary>
        /// Specify that this field is a 3-way color wheel.
        /// </summary>
        /// <param name="method">The name of the method to use in the editor</param>
        public TrackballAttribute(string method)
        {
            // The editor method is found by name, so renaming it requires updating every usage of
            // this attribute. A mismatch is not caught when the code is built.
            this.method = method;
        }
    }

    /// <summary>
    /// Attribute used to group trackballs together in the editor.
    /// </summary>
    public sealed class TrackballGroupAttribute : PropertyAttribute
    {
        /// <summary>
        /// Make trackballs appear at the same line in the editor.
        /// </summary>
        public TrackballGroupAttribute()
        {}
    }
}
