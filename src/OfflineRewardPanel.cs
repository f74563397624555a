/*
 * A simple reward notice that hides itself from its OK button or the back button.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfflineRewardPanel : Panel
{
    public Button OkButton;

    public override void Start()
    {
        base.Start();
        OkButton.onClick.AddListener(Hide);
    }

    public override bool HandlesBackButton => true;

    public override void OnBackButton() => Hide();
}
