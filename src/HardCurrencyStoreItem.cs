/*
 * Presents one hard-currency purchase offer. Setup binds an IAP entry, shows its matching icon,
 * amount and store price, and wires the button to buy it through Purchaser. A successful purchase
 * closes the store, shows the purchased view with the amount and refreshes the shop.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HardCurrencyStoreItem : MonoBehaviour
{
    public TextSource Reward;
    public TMP_Text Price;
    public Button Button;
    public Transform Icons;

    private HardCurrencyIAP iap;

    public void Setup(HardCurrencyIAP iap)
    {
        this.iap = iap;

        // Only the child whose name equals iap.ReferenceName stays active; if no child matches,
        // every icon is hidden.
        for (int i = 0; i < Icons.childCount; i++)
        {
            var child = Icons.GetChild(i);
            child.gameObject.SetActive(child.name == iap.ReferenceName);
        }

        Reward.SetInteger("Amount", iap.Amount);
        UpdatePrice();
        Button.onClick.AddListener(() => Buy());
        LocalizationHelper.LocalizeFont(Price);
    }

    public void UpdatePrice()
    {
        Price.text = Purchaser.Instance.ProductPrice(iap.ProductId);
    }

    void Buy()
    {
        Purchaser.Instance.BuyProduct(
            iap.ProductId,
            () =>
            {
                Gui.Views.HardCurrencyStore.Pop();
                Gui.Views.HardCurrencyPurchased.Push(iap.Amount);
                Gui.Views.Shop.UpdateState();
            }, 
            () =>
            {

            });
    }
}
