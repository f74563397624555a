// Stand-in for UnityEngine.AndroidJavaClass (Unity engine, not available here).
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
