// Stand-in for Unity's post-processing stack v1 (UnityEngine.PostProcessing: PostProcessingProfile,
// PostProcessingBehaviour, GraphicsUtils), plain: the behaviour keeps its profile and renders nothing.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : ScriptableObject { }

    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }

    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            if (obj != null) Object.Destroy(obj);
        }
    }
}
