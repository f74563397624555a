// Stand-in for UnityEngine.Timeline.ClipCaps (Unity Timeline, not available here).
using System;

namespace UnityEngine.Timeline
{
    [Flags]
    public enum ClipCaps
    {
        Blending = 1 << 4
    }
}
