// Stand-in for UnityEngine.Playables.PlayState (Unity engine, not available here).
namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing
    }
}
