// Stand-in for UnityEngine.RectTransform (Unity engine, not available here).
namespace UnityEngine
{
    /// <summary>
    /// Unity's anchoredPosition3D, SetSizeWithCurrentAnchors and similar members are absent; only
    /// anchors, sizeDelta, pivot and the values derived from them exist.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        RectTransform()
        {
        }

        // Size from sizeDelta plus the anchors' share of the parent's size (the screen for a root).
        public Rect rect
        {
            get
            {
                Rect p = ParentRect();
                float w = sizeDelta.x + p.width * (anchorMax.x - anchorMin.x);
                float h = sizeDelta.y + p.height * (anchorMax.y - anchorMin.y);
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        Rect ParentRect()
        {
            if (parent is RectTransform p)
                return p.rect;
            return new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height);
        }

        // The point in the parent that anchoredPosition is measured from.
        Vector2 AnchorReference()
        {
            Rect p = ParentRect();
            return new Vector2(p.x + p.width * Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x),
                p.y + p.height * Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
        }

        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorReference(); }
            set
            {
                Vector2 r = AnchorReference();
                localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }

        internal override void CopyTo(Transform t)
        {
            base.CopyTo(t);
            if (t is RectTransform r)
            {
                r.anchorMin = anchorMin;
                r.anchorMax = anchorMax;
                r.sizeDelta = sizeDelta;
                r.pivot = pivot;
            }
        }
    }
}
