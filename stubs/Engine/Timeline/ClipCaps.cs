// Stand-in for UnityEngine.Timeline.ClipCaps (Unity Timeline, not available here).
using System;

namespace UnityEngine.Timeline
{
    [Flags]
    public enum ClipCaps
    {
        None = 0,
        Blending = 1 << 4
    }
}
