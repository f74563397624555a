// Stand-in for UnityEngine.Timeline.TimelineAsset (Unity Timeline, not available here): a blank
// timeline, no tracks and so no outputs.
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public class TimelineAsset : PlayableAsset
    {
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return new Playable(new PlayableHandle());
        }
    }
}
