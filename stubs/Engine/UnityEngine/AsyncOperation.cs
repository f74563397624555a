// Stand-in for UnityEngine.AsyncOperation (Unity engine, not available here).
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
