// Stand-in for UnityEngine.Events.UnityAction (Unity engine, not available here).
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
