// Stand-in for UnityEngine.AudioClip (Unity engine, not available here). No sound data; a blank
// clip lasts 0 seconds unless its length is set.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField]
        float m_Length;

        public float length
        {
            get { return m_Length; }
            set { m_Length = value; }
        }
    }
}
