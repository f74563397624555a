// Stand-in for UnityEngine.BoxCollider (Unity engine, not available here).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        [SerializeField]
        Vector3 m_Center;

        [SerializeField]
        Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        // Slab test on the three axes.
        internal override bool LocalRaycast(Vector3 o, Vector3 d, out float t)
        {
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            bool inside = true, miss = false;
            float[] os = { o.x - m_Center.x, o.y - m_Center.y, o.z - m_Center.z };
            float[] ds = { d.x, d.y, d.z };
            float[] half = { m_Size.x / 2f, m_Size.y / 2f, m_Size.z / 2f };
            for (int i = 0; i < 3; i++)
            {
                inside &= os[i] > -half[i] && os[i] < half[i];
                if (ds[i] == 0f)
                {
                    miss |= os[i] < -half[i] || os[i] > half[i];
                    continue;
                }
                float t1 = (-half[i] - os[i]) / ds[i], t2 = (half[i] - os[i]) / ds[i];
                enter = System.Math.Max(enter, System.Math.Min(t1, t2));
                exit = System.Math.Min(exit, System.Math.Max(t1, t2));
            }
            t = enter;
            return !inside && !miss && enter <= exit;
        }
    }
}
