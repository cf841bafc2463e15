// Stand-in for TextMesh Pro (namespace TMPro): text components and font assets, plain; they keep the
// text and font they are given and draw nothing.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MonoBehaviour
    {
        public string text { get; set; }
        public TMP_FontAsset font { get; set; }
        public void SetText(string sourceText) { text = sourceText; }
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }
}
