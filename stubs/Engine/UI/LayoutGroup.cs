// Stand-in for UnityEngine.UI.LayoutGroup (Unity UI, not available here). No layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField]
        RectOffset m_Padding = new RectOffset(0, 0, 0, 0);

        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }
    }
}
