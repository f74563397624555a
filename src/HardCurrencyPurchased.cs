/*
 * A panel that shows a diamond amount just received; the OK and back buttons both pop it.
 */
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Shows the diamonds just received.
/// </summary>
public class HardCurrencyPurchased : Panel
{
    public TMP_Text Amount;
    public Button OkButton;

    public override void Start()
    {
        base.Start();
        OkButton.onClick.AddListener(Pop);
    }

    /// <summary>
    /// The amount is written before the push, so the panel opens already showing it.
    /// </summary>
    public void Push(int amount)
    {
        Amount.text = amount.ToString();
        Push();
    }

    public override bool HandlesBackButton => true;

    public override void OnBackButton() => Pop();
}
