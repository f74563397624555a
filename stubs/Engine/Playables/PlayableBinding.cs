// Stand-in for UnityEngine.Playables.PlayableBinding (Unity engine, not available here).
namespace UnityEngine.Playables
{
    public struct PlayableBinding
    {
        public string streamName { get; set; }
        public Object sourceObject { get; set; }
    }
}
