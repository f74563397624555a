// Stand-in for UnityEngine.QualitySettings (Unity engine, not available here).
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static ShadowQuality shadows { get; set; }
    }
}
