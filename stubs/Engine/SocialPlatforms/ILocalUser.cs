// Stand-in for UnityEngine.SocialPlatforms.ILocalUser (Unity engine, not available here).
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}
