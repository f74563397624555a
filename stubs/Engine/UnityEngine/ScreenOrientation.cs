// Stand-in for UnityEngine.ScreenOrientation (Unity engine, not available here).
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Portrait = 1,
        AutoRotation = 5
    }
}
