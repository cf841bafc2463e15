/*
 * Base for camera image effects. It switches itself off when the platform or the assigned shader
 * cannot run, and it builds its material lazily from the shader.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("")]
public class FilterBehavior : MonoBehaviour {

    public Shader shader;

    protected virtual void Start()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }

        if (!shader || !shader.isSupported)
            enabled = false;
    }

    protected Material material 
    {
        get {
            // The material is created on first access, and again after OnDisable destroys it.
            // HideAndDontSave keeps it out of the hierarchy and out of saved scenes.
            if (_Material == null)
            {
                _Material = new Material(shader);
                _Material.hideFlags = HideFlags.HideAndDontSave;
            }
            return _Material;
        }
    }

    private Material _Material;

    protected virtual void OnDisable()
    {
        if (_Material)
            DestroyImmediate(_Material);
    }
}
