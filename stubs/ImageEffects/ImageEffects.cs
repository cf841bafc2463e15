// Stand-in for the camera image effects (OLDTVFilter3, postVHSPro) and UNO Shader's UNOShaderHelper,
// global namespace, plain: components that keep their settings and draw nothing.
using System.Collections.Generic;
using UnityEngine;

public class OLDTVFilter3 : MonoBehaviour { }

public class postVHSPro : MonoBehaviour { }

public class UNOShaderHelper : MonoBehaviour
{
    public List<UNOShaderHelperData> materialsList = new List<UNOShaderHelperData>();

    [System.Serializable]
    public class UNOShaderHelperData
    {
        public List<UNOShaderAnimData> animate = new List<UNOShaderAnimData>();

        [System.Serializable]
        public class UNOShaderAnimData
        {
            public enum AnimateUVs { Scroll, Rotate }
            public AnimateUVs AnimateUV;
            public string propertyName;
            public bool instantiate;
            public Vector2 UVOffset;
            public Vector2 ScrollSpeed;
            public Vector3 RotatePivot;
            public float UVRotate;
            public float RotateSpeed;
            public string matrix;
        }
    }
}
