using UnityEngine.UI;

/// <summary>
/// Not enough diamonds: offers the diamond store.
/// </summary>
public class HardCurrencyPrompt : Panel
{
    public Button StoreButton;
    public Button CloseButton;

    public override void Start()
    {
        base.Start();
        StoreButton.onClick.AddListener(() =>
        {
            // The prompt leaves the stack first, so closing the store returns to the view below.
            Pop();
            Gui.Views.HardCurrencyStore.Push();
        });
        CloseButton.onClick.AddListener(Pop);
    }

    public override bool HandlesBackButton => true;

    public override void OnBackButton() => Pop();
}
