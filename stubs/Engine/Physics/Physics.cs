// Stand-in for UnityEngine.Physics (Unity engine, not available here): rays against the active,
// enabled colliders.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        const int IgnoreRaycastLayer = 2;

        // Unlike Unity, the hits come nearest first.
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance)
        {
            var ray = new Ray(origin, direction);
            var hits = new List<RaycastHit>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled && c.gameObject.layer != IgnoreRaycastLayer && c.Raycast(ray, out var hit, maxDistance))
                    hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            int n = System.Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, n);
            return n;
        }
    }
}
