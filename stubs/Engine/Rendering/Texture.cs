// Stand-in for UnityEngine.Texture (Unity engine, not available here).
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width
        {
            get { return 0; }
        }

        public virtual int height
        {
            get { return 0; }
        }
    }
}
