// Stand-in for UnityEngine.EventSystems.IEventSystemHandler (Unity UI, not available here).
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
