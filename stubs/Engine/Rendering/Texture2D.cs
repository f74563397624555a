// Stand-in for UnityEngine.Texture2D (Unity engine, not available here): pixels kept in memory.
namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        readonly int w, h;
        readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            w = width;
            h = height;
            pixels = new Color[width * height];
        }

        public override int width
        {
            get { return w; }
        }

        public override int height
        {
            get { return h; }
        }

        // Like Unity's default clamp mode, coordinates outside the texture take the edge pixel.
        int Index(int x, int y)
        {
            return Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1);
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[Index(x, y)] = color;
        }

        public Color GetPixel(int x, int y)
        {
            return pixels[Index(x, y)];
        }

        public void Apply()
        {
        }
    }
}
