/*
 * Shows the UFO bonus price over a world point and re-projects that point every frame so the label
 * follows the camera.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Panel for the UFO bonus.
/// </summary>
public class UfoBonusPanel : Panel {

    #region Public Variables
    
    public RectTransform Pivot;
    public TextSource PriceText;

    #endregion

    #region Private

    private Vector3 point;

    #endregion

    #region Public

    public void Show(IncrementalAmount price, Vector3 point) {
        // The price text is filled first, then the panel is shown at once with HideInstant passed
        // to the "Bonus" playback.
        PriceText.SetBigNumShort("Amount", price.Amount);
        PriceText.SetString("Currency", GuiHelper.CurrencySprite(price.Currency));
        PriceText.Apply();
        this.point = point;
        StopCurrentTimeline();
        ShowInstant();
        Play("Bonus", HideInstant);
    }

    #endregion

    #region Unity
    
    protected override void Update() {
        // Call base method.
        base.Update();
        
        if (!Game.Instance.Ready) {
            return;
        }
        
        // Viewport coordinates from 0 to 1 are scaled by the parent rect, so (0.5, 0.25) on a
        // 1080×1920 canvas gives (540, 480).
        Vector3 viewport = Game.Instance.WorldCamera.Camera.WorldToViewportPoint(this.point);
        RectTransform canvasRectTransform =
            Pivot.parent.GetComponent<RectTransform>();
        Pivot.anchoredPosition = new Vector2(viewport.x * canvasRectTransform.rect.width, viewport.y * canvasRectTransform.rect.height);
    }

    #endregion
}
