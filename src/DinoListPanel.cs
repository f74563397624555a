using TMPro;
using UnityEngine.UI;

/// <summary>
/// Dino list opened from the top bar; its buy button is where a new dino is bought.
/// </summary>
public class DinoListPanel : Panel
{
    public Button BuyButton;
    public TMP_Text Price;
    public DinoBehaviour[] DinoModels;

    public override void Start()
    {
        base.Start();
        BuyButton.onClick.AddListener(() => Game.Instance.BuyDino());
    }

    protected override void Update()
    {
        base.Update();

        if (!Game.Instance.Ready)
        {
            return;
        }

        // The price depends only on how many dinos are owned, so no dino name is needed.
        var upgrade = new IncrementalUpgrade { Type = IncrementalUpgradeType.Dino };
        Price.text = GuiHelper.FormatAmountShort(Game.Instance.Incremental.GetPrice(upgrade));
        BuyButton.interactable = Game.Instance.Incremental.CanBuy(upgrade);
    }

    public void UpdateClothes()
    {
        for (int i = 0; i < DinoModels.Length; i++)
        {
            DinoModels[i].UpdateClothes();
        }
    }

    public override bool HandlesBackButton => true;

    public override void OnBackButton() => Pop();
}
