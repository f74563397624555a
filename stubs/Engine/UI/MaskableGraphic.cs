// Stand-in for UnityEngine.UI.MaskableGraphic (Unity UI, not available here).
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
