// Stand-in for UnityEngine.KeyCode (Unity engine, not available here).
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }
}
