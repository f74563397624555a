// Stand-in for UnityEngine.AnimationClip (Unity engine, not available here).
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
    }
}
