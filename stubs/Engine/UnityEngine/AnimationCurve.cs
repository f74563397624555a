// Stand-in for UnityEngine.AnimationCurve (Unity engine, not available here).
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        // Curves here are blank (no keys), and Unity evaluates a curve without keys to 0.
        public float Evaluate(float time)
        {
            return 0;
        }
    }
}
