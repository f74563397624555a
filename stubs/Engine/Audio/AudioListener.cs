// Stand-in for UnityEngine.AudioListener (Unity engine, not available here).
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
