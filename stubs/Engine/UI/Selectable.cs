// Stand-in for UnityEngine.UI.Selectable (Unity UI, not available here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public Graphic targetGraphic { get; set; }

        // Like Unity, a CanvasGroup above that is not interactable blocks the selectable.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
                return false;
            // Unlike Unity, the walk does not stop at a group with ignoreParentGroups set.
            for (Transform t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                    return false;
            }
            return true;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}
