// Stand-in for DalleBex's post-processing profile base (DalleBex.PostProcessing.PostProcessingProfile),
// plain: a ScriptableObject holding its material and the two buffers a pass reads and writes; nothing
// is rendered.
using UnityEngine;

namespace DalleBex.PostProcessing
{
    public abstract class PostProcessingProfile : ScriptableObject
    {
        public Material material;
        protected RenderTexture SOURCEBUFFER;
        protected RenderTexture DESTBUFFER;

        public virtual void OnEnable() { }

        // Takes the frame to work on as the source buffer.
        public virtual RenderTexture OnRenderImage(RenderTexture source)
        {
            SOURCEBUFFER = source;
            return source;
        }

        protected void SWAPBUFFER()
        {
            var t = SOURCEBUFFER;
            SOURCEBUFFER = DESTBUFFER;
            DESTBUFFER = t;
        }
    }
}
