using UnityEngine;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Attribute used to specify a minimum value for int and float fields.
    /// </summary>
    public sealed class MinAttribute : PropertyAttribute
    {
        /// <summary>
        /// The minimum value. Field values will be clamped to this value.
        /// </summary>
        public readonly float min;

        /// <summary>
        /// Specify a constraint on a field storing a numeric value.
        /// </summary>
        /// <param name="min">The minimum value allowed</param>
        public MinAttribute(float min)
        {
            // Readonly: the bound is fixed where the attribute is applied, since attribute
            // arguments must be compile-time constants.
            this.min = min;
        }
    }
}
