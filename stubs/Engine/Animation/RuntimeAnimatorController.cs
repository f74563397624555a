// Stand-in for UnityEngine.RuntimeAnimatorController (Unity engine, not available here).
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }
}
