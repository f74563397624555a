// Stand-in for UnityEngine.LogType (Unity engine, not available here).
namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Log = 3
    }
}
