// Stand-in for UnityEngine.HeaderAttribute (Unity engine, not available here).
namespace UnityEngine
{
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }
}
