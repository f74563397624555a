// Stand-in for UnityEngine.Time (Unity engine, not available here): the stepped clock of HostLoop.
namespace UnityEngine
{
    public static class Time
    {
        public static float time
        {
            get { return (float)HostLoop.time; }
        }

        public static float deltaTime
        {
            get { return HostLoop.FrameTime; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)HostLoop.time; }
        }

        public static int frameCount
        {
            get { return HostLoop.frame; }
        }
    }
}
