// Stand-in for UnityEngine.Timeline.ITimelineClipAsset (Unity Timeline, not available here).
namespace UnityEngine.Timeline
{
    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }
}
