// Stand-in for Unity engine: UI layout groups holding their settings (children are not rearranged).
namespace UnityEngine.UI
{
    public abstract class LayoutGroup : MonoBehaviour { }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        float m_Spacing;
        public float spacing { get => m_Spacing; set => m_Spacing = value; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup { }
}
