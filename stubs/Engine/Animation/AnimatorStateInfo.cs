// Stand-in for UnityEngine.AnimatorStateInfo (Unity engine, not available here).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string stateName;

        internal AnimatorStateInfo(string name)
        {
            stateName = name;
        }

        public bool IsName(string name)
        {
            return name == stateName;
        }
    }
}
