// Stand-in for UnityEngine.StackTraceUtility (Unity engine, not available here).
using System.Diagnostics;

namespace UnityEngine
{
    public static class StackTraceUtility
    {
        public static string ExtractStackTrace()
        {
            return new StackTrace(1, true).ToString();
        }
    }
}
