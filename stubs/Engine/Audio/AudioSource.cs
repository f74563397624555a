// Stand-in for UnityEngine.AudioSource (Unity engine, not available here): nothing is heard; a
// played clip counts as playing until its length has passed on the game clock (or always if looping).
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        AudioClip m_Clip;

        [SerializeField]
        bool m_Loop;

        [SerializeField]
        AudioMixerGroup m_Output;

        [SerializeField]
        float m_Volume = 1f;

        [SerializeField]
        float m_MinDistance = 1f;

        [SerializeField]
        float m_MaxDistance = 500f;

        bool playing;
        float end;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get { return m_Output; }
            set { m_Output = value; }
        }

        // Playback position in seconds where the next Play starts.
        public float time { get; set; }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float minDistance
        {
            get { return m_MinDistance; }
            set { m_MinDistance = value; }
        }

        public float maxDistance
        {
            get { return m_MaxDistance; }
            set { m_MaxDistance = value; }
        }

        public bool isPlaying
        {
            get { return playing && m_Clip != null && (m_Loop || Time.time < end); }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            if (m_Clip == null)
                return;
            playing = true;
            end = Time.time + delay + m_Clip.length - time;
            time = 0f;
        }
    }
}
