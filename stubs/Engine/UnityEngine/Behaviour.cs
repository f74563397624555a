// Stand-in for UnityEngine.Behaviour (Unity engine, not available here).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (awake)
                    Sync();
            }
        }

        internal override bool IsEnabled
        {
            get { return m_Enabled; }
        }
    }
}
