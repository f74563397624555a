// Stand-in for UnityEngine.Playables.PlayableBehaviour (Unity engine, not available here).
namespace UnityEngine.Playables
{
    public abstract class PlayableBehaviour : IPlayableBehaviour
    {
        public virtual void OnGraphStart(Playable playable)
        {
        }

        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
        }
    }
}
