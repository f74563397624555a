using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Confirmation shown after the offline ad reward.
/// </summary>
public class OfflineRewardPanel : Panel
{
    public Button OkButton;

    /// <summary>
    /// base.Start is not called here.
    /// </summary>
    public override void Start()
    {
        OkButton.onClick.AddListener(Hide);
    }

    public override bool HandlesBackButton => true;

    public override void OnBackButton() => Hide();
}
