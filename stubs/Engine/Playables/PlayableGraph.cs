// Stand-in for UnityEngine.Playables.PlayableGraph (Unity engine, not available here).
namespace UnityEngine.Playables
{
    public struct PlayableGraph
    {
    }
}
