// Stand-in for UnityEngine.UI.ScrollRect (Unity UI, not available here): holds the scroll state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IEndDragHandler
    {
        [SerializeField]
        RectTransform m_Content;

        [SerializeField]
        RectTransform m_Viewport;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        public Vector2 velocity { get; set; }

        /// <summary>
        /// Only stored here; Unity's setter moves the content.
        /// </summary>
        public float horizontalNormalizedPosition { get; set; }

        public virtual void StopMovement()
        {
            velocity = Vector2.zero;
        }

        /// <summary>
        /// Empty here; Unity begins dragging the content.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
