// Stand-in for UnityEngine.AnimatorControllerParameter (Unity engine, not available here).
namespace UnityEngine
{
    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public bool defaultBool { get; set; }
    }
}
