/*
 * Runs a chromatic aberration pass as one post-processing stage. It takes its mask texture from
 * the material when none is assigned, then blits with that mask and a squared strength.
 */
namespace DalleBex.PostProcessing
{
    using UnityEngine;

    [System.Serializable]
    public class ChromaticAberrationProfile : PostProcessingProfile
    {

        [SerializeField]
        public Texture pattern;
        [SerializeField]
        public float magnetude = 0.2f;
        

        public override void OnEnable()
        {
            // An assigned pattern takes priority, and the material's own _MaskTex serves only as
            // the default. This reads material, so material must already exist when OnEnable runs.
            if (pattern == null)
            {
                pattern = material.GetTexture("_MaskTex");
            }
        }

        public override RenderTexture OnRenderImage(RenderTexture source)
        {
            base.OnRenderImage(source);
             // The pass is skipped when the material or mask is missing, or when magnetude is zero
             // or negative.
             if (material != null && pattern != null && magnetude > 0)
            {
                material.SetTexture("_MaskTex", pattern);
                // The shader gets the square of magnetude, so the default 0.2 is sent as 0.04.
                material.SetFloat("_Magnitude", magnetude * magnetude);
                Graphics.Blit(SOURCEBUFFER, DESTBUFFER, material, 0);
                // SWAPBUFFER is called only when the blit actually ran.
                SWAPBUFFER();
            }

            return null;
        }
    }

}
