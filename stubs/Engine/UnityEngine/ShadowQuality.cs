// Stand-in for UnityEngine.ShadowQuality (Unity engine, not available here).
namespace UnityEngine
{
    public enum ShadowQuality
    {
        Disable = 0
    }
}
