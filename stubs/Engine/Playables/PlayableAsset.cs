// Stand-in for UnityEngine.Playables.PlayableAsset (Unity engine, not available here).
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public virtual IEnumerable<PlayableBinding> outputs
        {
            get { return new PlayableBinding[0]; }
        }

        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }
}
