using UnityEngine;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Attribute to use on fields that should only be called through a setter
    /// and/or a getter when set / get on a corresponding field.
    /// </summary>
    public sealed class GetSetAttribute : PropertyAttribute
    {
        /// <summary>
        /// The name of the target field.
        /// </summary>
        public readonly string name;

        /// <summary>
        /// Set this to <c>true</c> if the field doesn't have a corresponding
        /// <c>SerializedProperty</c> object.
        /// </summary>
        public bool dirty;

        /// <summary>
        /// Specify a corresponding field for this one.
        /// </summary>
        /// <param name="name">The name of the target field</param>
        public GetSetAttribute(string name)
        {
            // The target field is named by string, so renaming that field without updating this
            // argument silently breaks the link. dirty can be set as a named argument.
            this.name = name;
        }
    }
}
