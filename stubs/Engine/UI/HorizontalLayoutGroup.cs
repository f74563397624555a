// Stand-in for UnityEngine.UI.HorizontalLayoutGroup (Unity UI, not available here).
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
