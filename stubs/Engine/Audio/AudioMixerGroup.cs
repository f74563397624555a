// Stand-in for UnityEngine.Audio.AudioMixerGroup (Unity engine, not available here).
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
