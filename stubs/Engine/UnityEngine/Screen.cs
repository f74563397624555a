// Stand-in for UnityEngine.Screen (Unity engine, not available here): a 1080x1920 portrait phone at 420 dpi.
namespace UnityEngine
{
    /// <summary>
    /// Size and dpi stay fixed whatever orientation is set, unlike Unity, where they follow the
    /// device.
    /// </summary>
    public static class Screen
    {
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }

        public static float dpi
        {
            get { return 420; }
        }

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }
}
