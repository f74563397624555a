// Stand-in for UnityEngine.SocialPlatforms.GameCenter (Unity engine, not available here): only the
// namespace is imported, for iOS builds.
namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
    }
}
