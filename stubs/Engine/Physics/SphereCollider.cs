// Stand-in for UnityEngine.SphereCollider (Unity engine, not available here).
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        [SerializeField]
        Vector3 m_Center;

        [SerializeField]
        float m_Radius = 0.5f;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal override bool LocalRaycast(Vector3 o, Vector3 d, out float t)
        {
            Vector3 m = o - m_Center;
            float a = Vector3.Dot(d, d);
            float b = Vector3.Dot(m, d);
            float c = Vector3.Dot(m, m) - m_Radius * m_Radius;
            float disc = b * b - a * c;
            t = (-b - (float)System.Math.Sqrt(disc)) / a;
            return c > 0f && disc >= 0f;
        }
    }
}
