// Stand-in for UnityEngine.UIVertex (Unity engine, not available here).
namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;

        public static UIVertex simpleVert = new UIVertex { position = Vector3.zero, color = Color.white, uv0 = Vector2.zero };
    }
}
