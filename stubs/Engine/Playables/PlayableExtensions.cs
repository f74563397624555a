// Stand-in for UnityEngine.Playables.PlayableExtensions (Unity engine, not available here).
namespace UnityEngine.Playables
{
    public static class PlayableExtensions
    {
        public static double GetTime<U>(this U playable) where U : struct, IPlayable
        {
            var handle = playable.GetHandle();
            return handle == null ? 0 : handle.time;
        }
    }
}
