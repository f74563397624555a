/*
 * Build card for a site. Setup stores the site and building type, wires the build button and
 * subscribes UpdateState to incremental changes. It removes earlier subscriptions first, so
 * repeated Setup calls do not stack. UpdateState shows the upgrade price and enables the button,
 * its image and its text hit area only while the price is affordable. Build buys the upgrade,
 * spawns the building, regenerates the stats HUDs and reports the build to achievements.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuildingHUDNew : MonoBehaviour
{
    public TextSource BuildTitle;
    public TextSource BuildCost;
    public Button BuildButton;
    /// <summary>
    /// Found lazily in UpdateState, searching inactive children too.
    /// </summary>
    TextMeshProUGUI HitBox;

    public BuildingSite Site;
    public BuildingType BuildingType;
    Image BuildButtonImage;

    public void Setup(BuildingSite site, BuildingType type)
    {
        Site = site;
        this.BuildingType = type;

        BuildButton.onClick.RemoveListener(Build);
        BuildButton.onClick.AddListener(Build);

        BuildTitle.SetString("Title", BuildingType.DisplayName.ToUpper());

        UpdateState();

        Game.Instance.Incremental.OnChange -= UpdateState;
        Game.Instance.Incremental.OnChange += UpdateState;
    }

    void UpdateState()
    {
        if (!Game.Instance.Ready)
            return;
        if(Site == null)
            return;
        IncrementalAmount upgradeCost = Game.Instance.Incremental.GetPrice(BuildingType.IncrementalUpgrade);
        BuildCost.SetBigNum("Amount", upgradeCost.Amount);
        BuildCost.SetString("Currency", GuiHelper.CurrencySprite(upgradeCost.Currency));

        // Raycast targets follow interactable, so a disabled button's image and label stop
        // catching taps.
        BuildButton.interactable = Game.Instance.Incremental.CanBuy(BuildingType.IncrementalUpgrade);
        if(BuildButtonImage == null)
        {
            BuildButtonImage = BuildButton.GetComponent<Image>();
        }
        BuildButtonImage.raycastTarget = BuildButton.interactable;
        if (HitBox == null)
        {
            HitBox = BuildButton.GetComponentInChildren<TextMeshProUGUI>(true);
        }
        HitBox.raycastTarget = BuildButton.interactable;
    }

    void Build()
    {
        if (!SingletonMonoBehaviour<Game>.HasInstance() || !Game.Instance.Ready)
            return;

        if (Site == null)
            return;
        Game.Instance.Incremental.Buy(BuildingType.IncrementalUpgrade);
        Game.Instance.World.SpawnBuilding(BuildingType.Name);
        Gui.Views.BuildingStats.Generate();
        Achievements.AchievementManager.Instance.NotifyBuild(BuildingType);
    }
}
