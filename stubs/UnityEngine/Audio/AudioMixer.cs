// Stand-in for Unity's AudioMixer (UnityEngine.Audio); src only names the namespace, so the type is empty.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}
