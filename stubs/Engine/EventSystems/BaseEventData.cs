// Stand-in for UnityEngine.EventSystems.BaseEventData (Unity UI, not available here).
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }
}
