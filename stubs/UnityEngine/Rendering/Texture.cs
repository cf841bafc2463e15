// Stand-in for Unity's Texture, Texture2D, RenderTexture and Sprite (UnityEngine): plain image assets with no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class RenderTexture : Texture
    {
    }

    public class Sprite : Object
    {
    }
}
