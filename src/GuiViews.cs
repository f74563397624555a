/*
 * Holds references to the GUI panels. Gui.LoadGuiScenes fills them by reflection, matching field
 * names to scene names, and adds each loaded root Panel to All. CurrentHideMask merges the hide
 * masks of the panels currently shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiViews : MonoBehaviour
{
  public MainMenuPanel MainMenu;
  public TopBarPanel TopBar;
  public TechListPanel TechList;
  public DinoListPanel DinoList;
  public SettingsPanel Settings;
  public SecretSettingsPanel SecretSettings;
  public DinoUnlockPanel DinoUnlock;
  public BuildingHUDPanel BuildingStats;
  public AsteroidPromptPanel AsteroidPrompt;
  public StartTutorialPanel StartTutorial;

  public OfflineOfferPanel OfflineOffer;
  public OfflineRewardPanel OfflineReward;

  public ShopPanel Shop;

  public StoreProcessing StoreProcessing;
  public HardCurrencyStore HardCurrencyStore;
  public HardCurrencyPrompt HardCurrencyPrompt;
  public HardCurrencyPurchased HardCurrencyPurchased;
  public HardCurrencyGifted HardCurrencyGifted;

  public AdBoostPanel AdBoost;

  public UfoBonusPanel UfoBonus;

  public BarteringTutorial BarteringTutorial;
  public MoneyTutorial MoneyTutorial;

  public TimewarpPanel Timewarp;

  public RateUsPanel RateUs;

  public SkipPanel Skip;
  public WarningPanel Warning;

  public DinoCameraPanel DinoCamera;
  public DinoPhotoPanel DinoPhoto;
  public BuildingCreatePanel BuildingCreate;
  public BuildingLevelUpPanel BuildingLevelUp;

  public Panel ConfirmExit;
  public AdTimewarpPanel AdTimewarp;

  public MissionsMenuPanel MissionsMenu;

  public PanelMask GlobalHideMask;

  /// <summary>
  /// Loaded panels, in scene load order.
  /// </summary>
  public List<Panel> All = new List<Panel>();

  /// <summary>
  /// ORs GlobalHideMask with the HidesMask of each panel that is visible and not playing its outro;
  /// a panel that is fading out stops contributing.
  /// </summary>
  public PanelMask CurrentHideMask
  {
    get
    {
      PanelMask mask = GlobalHideMask;
      for (int i = 0; i < All.Count; i++)
      {
        Panel panel = All[i];
        if (panel.Visible && !panel.Hiding)
        {
          mask |= panel.HidesMask;
        }
      }

      return mask;
    }
  }
}
