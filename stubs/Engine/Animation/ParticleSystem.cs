// Stand-in for UnityEngine.ParticleSystem (Unity engine, not available here): nothing is drawn;
// play state, time and the count of emitted particles are kept.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }
        }

        public struct Burst
        {
            public MinMaxCurve count { get; set; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public Burst GetBurst(int index)
            {
                return system.m_Bursts[index];
            }
        }

        [SerializeField]
        Burst[] m_Bursts = new Burst[0];

        public bool isPlaying { get; private set; }

        public float time { get; set; }

        public int particleCount { get; private set; }

        public EmissionModule emission
        {
            get { return new EmissionModule { system = this }; }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>
        /// The count here only grows; in Unity, particles die and particleCount drops.
        /// </summary>
        public void Emit(int count)
        {
            particleCount += count;
        }

        /// <summary>
        /// Keeps the current time here, while Unity's two-argument Simulate restarts by default.
        /// </summary>
        public void Simulate(float t, bool withChildren)
        {
            Simulate(t, withChildren, false);
        }

        public void Simulate(float t, bool withChildren, bool restart)
        {
            time = restart ? t : time + t;
        }
    }
}
