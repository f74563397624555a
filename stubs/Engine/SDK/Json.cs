// Stand-in for MoPubInternal.ThirdParty.MiniJSON (MoPub SDK, not available here): only the
// namespace is imported by the game.
namespace MoPubInternal.ThirdParty.MiniJSON
{
    public static class Json
    {
    }
}
