// Stand-in for UnityEngine.UI.HorizontalOrVerticalLayoutGroup (Unity UI, not available here).
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }
}
