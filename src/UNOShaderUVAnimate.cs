/*
 * Animates the textures of one material slot on this renderer, using the settings in the
 * UNOShaderHelper's materialsList entry at the same index. Start copies each Scroll entry's
 * current texture offset from the material into its UVOffset, so scrolling continues from where
 * the material already was. LateUpdate then advances Scroll entries by ScrollSpeed per second and
 * Rotate entries by RotateSpeed degrees per second. Each entry's instantiate flag decides whether
 * the result goes to this renderer's own material copy or to the shared material.
 */
using UnityEngine;

public class UNOShaderUVAnimate : MonoBehaviour
{
    public UNOShaderHelper compUNOShaderHelper;
    /// <summary>
    /// Used as the index into both the renderer's sharedMaterials and the helper's materialsList.
    /// </summary>
    public int matId = 0;

    void Start()
    {
        if (GetComponent<Renderer>().sharedMaterials[matId] != null)
        {
            for (var a = 0; a < compUNOShaderHelper.materialsList[matId].animate.Count; a++)
            {
                if (compUNOShaderHelper.materialsList[matId].animate[a].AnimateUV == UNOShaderHelper.UNOShaderHelperData.UNOShaderAnimData.AnimateUVs.Scroll)
                {
                    if (GetComponent<Renderer>().sharedMaterials[matId].HasProperty(compUNOShaderHelper.materialsList[matId].animate[a].propertyName))
                    {
                        compUNOShaderHelper.materialsList[matId].animate[a].UVOffset = GetComponent<Renderer>().sharedMaterials[matId].GetTextureOffset(compUNOShaderHelper.materialsList[matId].animate[a].propertyName);
                    }
                }
            }
        }
    }
    void Update()
    {
    }

    void LateUpdate()
    {
        if (GetComponent<Renderer>().sharedMaterials[matId] != null)
        {
            for (var a = 0; a < compUNOShaderHelper.materialsList[matId].animate.Count; a++)
            {
                if (compUNOShaderHelper.materialsList[matId].animate[a].AnimateUV == UNOShaderHelper.UNOShaderHelperData.UNOShaderAnimData.AnimateUVs.Scroll)
                {
                    if (GetComponent<Renderer>().sharedMaterials[matId].HasProperty(compUNOShaderHelper.materialsList[matId].animate[a].propertyName))
                    {
                        // The running offset lives in the helper data rather than being read back
                        // from the material, e.g. ScrollSpeed (0.5, 0) at 60 fps adds about 0.0083
                        // to x each frame.
                        compUNOShaderHelper.materialsList[matId].animate[a].UVOffset += compUNOShaderHelper.materialsList[matId].animate[a].ScrollSpeed * Time.deltaTime;
                        // renderer.materials gives this object its own material instance, so only
                        // it scrolls; writing to sharedMaterials affects every object using that
                        // material.
                        if (compUNOShaderHelper.materialsList[matId].animate[a].instantiate == true)
                        {
                            GetComponent<Renderer>().materials[matId].SetTextureOffset(compUNOShaderHelper.materialsList[matId].animate[a].propertyName, compUNOShaderHelper.materialsList[matId].animate[a].UVOffset);
                        }
                        else
                        {
                            GetComponent<Renderer>().sharedMaterials[matId].SetTextureOffset(compUNOShaderHelper.materialsList[matId].animate[a].propertyName, compUNOShaderHelper.materialsList[matId].animate[a].UVOffset);
                        }
                    }
                }
                if (compUNOShaderHelper.materialsList[matId].animate[a].AnimateUV == UNOShaderHelper.UNOShaderHelperData.UNOShaderAnimData.AnimateUVs.Rotate)
                {
                    // The three matrices move the pivot to the origin, rotate about Z, then move
                    // back, so matrix3 * matrix2 * matrix1 spins the UVs around RotatePivot.
                    Matrix4x4 matrix1 = Matrix4x4.TRS(-compUNOShaderHelper.materialsList[matId].animate[a].RotatePivot, Quaternion.identity, Vector3.one);
                    // UVRotate is incremented inside the Euler call, so the accumulated angle is
                    // kept in the helper data between frames.
                    Matrix4x4 matrix2 = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, compUNOShaderHelper.materialsList[matId].animate[a].UVRotate += compUNOShaderHelper.materialsList[matId].animate[a].RotateSpeed * Time.deltaTime), Vector3.one);
                    Matrix4x4 matrix3 = Matrix4x4.TRS(compUNOShaderHelper.materialsList[matId].animate[a].RotatePivot, Quaternion.identity, Vector3.one);
                    if (compUNOShaderHelper.materialsList[matId].animate[a].instantiate == true)
                    {
                        GetComponent<Renderer>().materials[matId].SetMatrix(compUNOShaderHelper.materialsList[matId].animate[a].matrix, matrix3 * matrix2 * matrix1);
                    }
                    else
                    {
                        GetComponent<Renderer>().sharedMaterials[matId].SetMatrix(compUNOShaderHelper.materialsList[matId].animate[a].matrix, matrix3 * matrix2 * matrix1);
                    }
                }
            }
        }
    }
}
