// Stand-in for UnityEngine.Events.UnityEventBase (Unity engine, not available here).
namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
    }
}
