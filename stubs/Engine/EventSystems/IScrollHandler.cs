// Stand-in for UnityEngine.EventSystems.IScrollHandler (Unity UI, not available here).
namespace UnityEngine.EventSystems
{
    public interface IScrollHandler : IEventSystemHandler
    {
        void OnScroll(PointerEventData eventData);
    }
}
