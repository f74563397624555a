// Stand-in for UnityEngine.AnimatorOverrideController (Unity engine, not available here): keeps the
// overrides given.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<AnimationClip, AnimationClip> overrides = new Dictionary<AnimationClip, AnimationClip>();

        public AnimatorOverrideController(RuntimeAnimatorController controller)
        {
            runtimeAnimatorController = controller;
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public AnimationClip this[AnimationClip original]
        {
            get { return overrides.TryGetValue(original, out var clip) ? clip : original; }
        }

        public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            foreach (var pair in overrides)
                this.overrides[pair.Key] = pair.Value;
        }
    }
}
