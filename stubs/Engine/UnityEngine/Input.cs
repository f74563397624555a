// Stand-in for UnityEngine.Input (Unity engine, not available here): keys come from HostLoop.PressKey.
namespace UnityEngine
{
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return HostLoop.down.Contains(key);
        }
    }
}
