// Stand-in for UnityEngine.Sprite (Unity engine, not available here).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }
}
