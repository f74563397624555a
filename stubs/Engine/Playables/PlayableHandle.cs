// Stand-in for UnityEngine.Playables.PlayableHandle (Unity engine, not available here): the node of
// a graph that a Playable refers to.
namespace UnityEngine.Playables
{
    public sealed class PlayableHandle
    {
        internal double time;
        internal object behaviour;
    }
}
