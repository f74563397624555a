// Stand-in for UnityEngine.RuntimePlatform (Unity engine, not available here).
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }
}
