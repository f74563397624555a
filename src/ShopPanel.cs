/*
 * Shop screen. Start builds one entry per shop item from a hidden template and sets up the starter
 * pack. Show fills in the starter pack price and multiplier, refreshes the currency and shows the
 * gift section when a gift is available. UpdateState is called by purchases here, by shop items
 * and by other views to refresh hard currency and the multiplier.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopPanel : Panel
{
    public ShopPanelItem ItemTemplate;
    public Button MoreHardCurrency;
    public TextSource HardCurrencyText;
    public Button StarterPackButton;
    public TextSource StarterPackDescription;
    public TMP_Text StarterPackPrice;
    public TextSource Multiplier;
    public ParticleSystem MultplierEffect;
    public Button OpenGiftButton;
    public GameObject GiftSection;

    public override void Start()
    {
        base.Start();

        MoreHardCurrency.onClick.AddListener(() =>
        {
            Gui.Views.HardCurrencyStore.Push();
        });

        // The template stays hidden and only serves as the source for clones under the same
        // parent.
        ItemTemplate.gameObject.SetActive(false);

        foreach (var item in ShopItems.List)
        {
            var panelItem = Instantiate(
                ItemTemplate.gameObject,
                ItemTemplate.transform.position,
                ItemTemplate.transform.rotation,
                ItemTemplate.transform.parent)
            .GetComponent<ShopPanelItem>();
            panelItem.gameObject.SetActive(true);
            panelItem.Setup(item);
        }

        StarterPackDescription.SetInteger("Diamonds", IAPs.StarterPack.HardCurrency);
        StarterPackDescription.SetString("TimeWarp", IAPs.StarterPack.TimeWarp.Title);
        StarterPackDescription.SetString("Multiplier", IAPs.StarterPack.Multiplier.Title);
        StarterPackButton.onClick.AddListener(() => {
            // A successful purchase only refreshes the state; the failure callback does nothing.
            Purchaser.Instance.BuyProduct(
                IAPs.StarterPack.ProductId,
                () => {
                    UpdateState();
                },
                () => {

                });
        });
    }

    public override void Show()
    {
        base.Show();
        StarterPackPrice.text = Purchaser.Instance.ProductPrice(IAPs.StarterPack.ProductId);
        Multiplier.SetInteger("Multiplier", SaveManager.Current.Multiplier);
        Multiplier.Apply();
        UpdateState();

        if (GiftManager.HasGiftAvailable)
        {
            GiftSection.SetActive(true);

            if (!SaveManager.Current.VisitShopForGiftTutorialComplete)
            {
                // Opening the shop while a gift is available completes the gift tutorial, so
                // MainMenuPanel stops showing its hint.
                SaveManager.Current.VisitShopForGiftTutorialComplete = true;
                SaveManager.Save(true);
            }

            // Listeners are replaced on each Show, so one tap claims only one gift.
            OpenGiftButton.onClick.RemoveAllListeners();
            OpenGiftButton.onClick.AddListener(() =>
            {
                var gift = GiftManager.ClaimGift();
                Gui.Views.HardCurrencyGifted.Push(gift.HardCurrencyAmount);
                GiftSection.SetActive(false);
                UpdateState();
            });
        }
        else
        {
            GiftSection.SetActive(false);
        }
    }

    public void UpdateState()
    {
        HardCurrencyText.SetBigNum("Amount", SaveManager.Current.HardCurrency);
        HardCurrencyText.Apply();

        // The multiplier badge shows only above 1; MultplierEffect plays when setting the value
        // leaves the text Dirty, before Apply runs.
        Multiplier.gameObject.SetActive(SaveManager.Current.Multiplier > 1);
        Multiplier.SetInteger("Multiplier", SaveManager.Current.Multiplier);
        if (Multiplier.Dirty)
        {
            MultplierEffect.Play();
        }
        Multiplier.Apply();
    }

    public override bool HandlesBackButton => true;

    public override void OnBackButton()
    {
        if (Visible)
        {
            // Routed through the main-menu Shop button, so its graphics switch back along with the
            // panel.
            Gui.Views.MainMenu.Shop.Click();
        }
    }
}
