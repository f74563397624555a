/*
 * One shop entry. Setup fills in the title, description, cost and the icon matching the item's
 * name, and binds the button. Buying goes through the item when it can be bought, then refreshes
 * the shop and plays the buy sound. Otherwise it opens the hard-currency prompt and plays the
 * not-enough sound.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopPanelItem : MonoBehaviour
{
    public Button Button;
    public TMP_Text Title;
    public TMP_Text Description;
    public TextSource Cost;
    public Transform Icons;
    public AudioEvent BuyAudio;
    public AudioEvent NotEnoughAudio;

    private ShopItem item;

    public void Setup(ShopItem item)
    {
        this.item = item;
        LocalizationHelper.LocalizeFont(Title);
        LocalizationHelper.LocalizeFont(Description);
        Title.text = item.Title;
        Description.text = item.Description;
        Cost.SetInteger("Amount", item.Cost);

        for (int i = 0; i < Icons.childCount; i++)
        {
            var child = Icons.GetChild(i);
            // Only the icon child whose name equals item.Name stays visible.
            child.gameObject.SetActive(item.Name == child.name);
        }

        Button.onClick.AddListener(() => BuyItem());
    }

    private void BuyItem()
    {
        if (item.CanBuy())
        {
            item.Buy(gui: true);
            // Refreshes the shop's currency and multiplier display after the purchase.
            Gui.Views.Shop.UpdateState();

            if (BuyAudio)
            {
                BuyAudio.Play(AudioManager.GetSource(Gui.Instance.gameObject));
            }
        }
        else
        {
            Gui.Views.HardCurrencyPrompt.Push();

            if (NotEnoughAudio)
            {
                NotEnoughAudio.Play(AudioManager.GetSource(Gui.Instance.gameObject));
            }
        }
    }
}
