// Stand-in for UnityEngine.Collider (Unity engine, not available here).
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField]
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // The collider's shape tests the ray in the transform's local space; a ray starting inside
        // does not hit, as in Unity.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float t;
            if (!LocalRaycast(o, d, out t) || t < 0f || t > maxDistance)
                return false;
            hitInfo = new RaycastHit { collider = this, point = ray.GetPoint(t), distance = t };
            return true;
        }

        // t is the ray parameter where local ray o + t * d enters the shape.
        internal virtual bool LocalRaycast(Vector3 o, Vector3 d, out float t)
        {
            t = 0f;
            return false;
        }
    }
}
