// Stand-in for UnityEngine.EventSystems.PointerEventData (Unity UI, not available here).
// Unity's constructor takes the EventSystem; here the host makes them with no argument.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 scrollDelta { get; set; }
        public bool eligibleForClick { get; set; }
    }
}
