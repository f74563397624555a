// Stand-in for UnityEngine.Playables.IPlayableBehaviour (Unity engine, not available here).
namespace UnityEngine.Playables
{
    public interface IPlayableBehaviour
    {
        void OnGraphStart(Playable playable);
        void ProcessFrame(Playable playable, FrameData info, object playerData);
    }
}
