// Stand-in for Unity UI's ScrollRect and VerticalLayoutGroup (UnityEngine.UI): plain, no layout is computed;
// the scroll position is kept as set (1 = top).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform viewport { get; set; }
        public float verticalNormalizedPosition { get; set; } = 1f;
    }

    public class VerticalLayoutGroup : UIBehaviour
    {
    }
}
