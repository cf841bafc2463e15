/*
 * Marks an object's light as natural or artificial, chosen in the inspector.
 */
using UnityEngine;

public class lightPT : MonoBehaviour
{
    public enum LightType
    {
        natural,
        artificial
    }

    public LightType lightType;
}
