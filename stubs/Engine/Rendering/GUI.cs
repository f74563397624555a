// Stand-in for UnityEngine.GUI (Unity engine, not available here). Nothing is drawn.
namespace UnityEngine
{
    public class GUI
    {
        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }
}
