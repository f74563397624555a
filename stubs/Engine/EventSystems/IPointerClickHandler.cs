// Stand-in for UnityEngine.EventSystems.IPointerClickHandler (Unity UI, not available here).
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
