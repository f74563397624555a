// Stand-in for UnityEngine.Playables.IPlayable (Unity engine, not available here).
namespace UnityEngine.Playables
{
    public interface IPlayable
    {
        PlayableHandle GetHandle();
    }
}
