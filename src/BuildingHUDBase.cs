/*
 * Base for HUD elements pinned to world points. Position projects a point into the viewport and
 * places the pivot inside its parent rect. It then scales and fades the content by the point's
 * depth relative to the world origin and by how far the world camera is zoomed in.
 */
using UnityEngine;

public class BuildingHUDBase : GuiView
{
    public RectTransform Pivot;
    public GameObject Content;
    public CanvasGroup CanvasGroup;

    public float ZOffset;
    public float MinScale = 0.3f;
    public float MaxScale = 1f;
    public float ScaleDistance = 30;
    public float CloseUpScale = 1.5f;

    public void Position(Vector3 point)
    {
        Vector3 viewportPos = Game.Instance.WorldCamera.Camera.WorldToViewportPoint(point);
        RectTransform parentRectTransform = Pivot.parent.GetComponent<RectTransform>();
        Pivot.anchoredPosition = new Vector2(viewportPos.x * parentRectTransform.rect.width, viewportPos.y * parentRectTransform.rect.height);

        Vector3 centerPoint = Game.Instance.WorldCamera.Camera.WorldToViewportPoint(Vector3.zero);
        // Depth gap to the origin plus ZOffset, divided by ScaleDistance and clamped to 0..1. For
        // example, origin z 40, point z 25, ZOffset 0 and ScaleDistance 30 give (40 - 25) / 30 =
        // 0.5.
        float scaleAlpha = Mathf.Clamp01((centerPoint.z - viewportPos.z + ZOffset) / ScaleDistance);
        if (scaleAlpha == 0) //culled
        {
            Content.SetActive(false);
        }
        else
        {
            Content.SetActive(true);
            float staticScale = Mathf.Lerp(MinScale, MaxScale, (scaleAlpha));
            // At DistanceAlpha 0 the extra factor is CloseUpScale; at 1 it is 1.
            float closeUpScale = Mathf.Lerp(1, CloseUpScale, 1f - Game.Instance.WorldCamera.DistanceAlpha);

            Pivot.localScale = Vector3.one * (staticScale * closeUpScale);

            if (CanvasGroup != null)
            {
                CanvasGroup.alpha = Mathf.Clamp01(scaleAlpha);
            }
        }
    }
}
