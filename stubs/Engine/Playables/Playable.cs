// Stand-in for UnityEngine.Playables.Playable (Unity engine, not available here).
namespace UnityEngine.Playables
{
    public struct Playable : IPlayable
    {
        readonly PlayableHandle handle;

        internal Playable(PlayableHandle handle)
        {
            this.handle = handle;
        }

        public PlayableHandle GetHandle()
        {
            return handle;
        }
    }
}
