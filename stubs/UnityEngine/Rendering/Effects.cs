// Stand-in for Unity's TextMesh, Cloth, ParticleSystem and Graphics (UnityEngine): plain,
// they keep the values they are given and draw or simulate nothing.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Cloth : Component
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
    }
}
