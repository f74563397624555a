// Stand-in for UnityEngine.Material (Unity engine, not available here).
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
