// Stand-in for UnityEngine.Canvas (Unity engine, not available here). Nothing is drawn.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }
}
