/// <summary>
/// Shows one purchasable tech row. Setup fills the text and icon from a Tech and subscribes to game
/// changes. UpdateState refreshes the price, the buy state, the unlock timeline and the click sound
/// step. A click buys the tech through BuyTechCoroutine, which is started on Game.Instance and so
/// is not tied to this row's active state. The coroutine freezes the affected building's generation
/// display and buys. It then runs per-tech side effects, and either an age transition or a camera
/// pan to the boosted building, before unfreezing.
/// </summary>
public class TechListItem : UnityEngine.MonoBehaviour {

  public Tech Tech;
  public RepeatButton Button;
  public TMPro.TMP_Text NameText;
  public TMPro.TMP_Text DescriptionText;
  public TMPro.TMP_Text MultiplierText;
  public TMPro.TMP_Text OnlyDescriptionText;
  public TextSource PriceText;
  public UnityEngine.UI.Image Icon;
  public UnityEngine.Playables.PlayableDirector UnlockTimeline;

  public void Setup (Tech tech) {
    Tech = tech;
    LocalizationHelper.LocalizeFont (NameText);
    LocalizationHelper.LocalizeFont (MultiplierText);
    LocalizationHelper.LocalizeFont (DescriptionText);
    LocalizationHelper.LocalizeFont (OnlyDescriptionText);
    NameText.text = tech.DisplayName;
    // Techs with a multiplier above 1 show a description and a multiplier line. All others put
    // their description alone in OnlyDescriptionText.
    if (tech.Multiplier.Base > 1) {
      if (!string.IsNullOrEmpty (DescriptionText.text)) {
        DescriptionText.text += "\n";
      }
      DescriptionText.text = tech.Description;
      MultiplierText.text = tech.Multiplier.CopyAndFreeze (Game.Instance.Incremental).DisplayDescription;
      OnlyDescriptionText.text = string.Empty;
    } else {
      OnlyDescriptionText.text = tech.Description;
      DescriptionText.text = MultiplierText.text = string.Empty;
    }
    Game.Instance.Incremental.OnChange -= UpdateState;
    Game.Instance.Incremental.OnChange += UpdateState;
    // Clearing the listeners first keeps a repeated Setup call from stacking several OnClick
    // handlers.
    Button.onClick.RemoveAllListeners ();
    Button.onClick.AddListener (OnClick);
    // The icon sprite is loaded from Resources at Techs/ followed by the tech name.
    Icon.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite> ("Techs/" + tech.Name);
    UpdateState ();
  }

  void OnClick () {
    if (Game.Instance.Incremental.CanBuy (Tech.IncrementalUpgrade)) {
      // Marks the new tech tutorial complete on the first affordable click, before the purchase
      // runs.
      SaveManager.Current.NewTechTutorialComplete = true;
      Game.Instance.StartCoroutine (BuyTechCoroutine ());
    }
  }

  System.Collections.IEnumerator BuyTechCoroutine () {
    // Each guard logs an error and ends the coroutine without buying.
    if (Tech == null) {
      UnityEngine.Debug.LogError ("TechListItem.BuyTechCoroutine called with null Tech");
      yield break;
    }
    if (Tech.Multiplier == null) {
      UnityEngine.Debug.LogError ("TechListItem.BuyTechCoroutine called with null Tech.Multiplier");
      yield break;
    }
    if (!Game.Instance.Ready) {
      UnityEngine.Debug.LogError ("TechListItem.BuyTechCoroutine called game not ready");
      yield break;
    }
    if (Game.Instance.Incremental == null) {
      UnityEngine.Debug.LogError ("TechListItem.BuyTechCoroutine called with null Game.Instance.Incremental");
      yield break;
    }
    BuildingHUDStats stats = null;
    // Only building-targeted multipliers above 1 look up a stats HUD. Its generation displays are
    // frozen across the purchase and unfrozen at the end.
    if (Tech.Multiplier.TargetType == IMultiplierTargetType.Building && Tech.Multiplier.Base > 1) {
      var buildingType = ResourceList<BuildingType, BuildingTypes>.ByName (Tech.Multiplier.TargetName);
      if (buildingType == null) {
        UnityEngine.Debug.LogError ("TechListItem.BuyTechCoroutine can't find building type " + Tech.Multiplier.TargetName);
      }
      var building = Game.Instance.Incremental.GetBuildingOfType (buildingType);
      stats = Gui.Views.BuildingStats.GetBuildingHud (building);
    }
    if (stats != null) {
      stats.GenerationContinuous.Freeze ();
      stats.GenerationDiscrete.Freeze ();
    }
    // The age is sampled before and after Buy so that a purchase which unlocks a new age can be
    // detected.
    var previousAge = Game.Instance.Incremental.LastUnlockedAge ();
    Game.Instance.Incremental.Buy (Tech.IncrementalUpgrade);
    // Rewinds the unlock timeline so it replays from the start.
    UnlockTimeline.time = 0;
    UnlockTimeline.Play ();
    if (Tech.Name == "Cloth") {
      Game.Instance.UpdateClothes ();
    } 
    // Bartering and Money regenerate the building stats and push their tutorials. Rockets runs the
    // moon transition instead.
    if (Tech.Name == "Bartering") {
      Gui.Views.BuildingStats.Generate ();
      Gui.Views.BarteringTutorial.Push ();
    } else if (Tech.Name == "Money") {
      Gui.Views.MoneyTutorial.Push ();
      Gui.Views.BuildingStats.Generate ();
    } else if (Tech.Name == "Rockets") {
      Achievements.AchievementManager.Instance.NotifyReachTheMoon ();
      Game.Instance.DoMoonTransition ();
      Game.Instance.World.Housing.ShowCurrentHousing ();
    }
    var lastUnlockedAge = Game.Instance.Incremental.LastUnlockedAge ();
    if (lastUnlockedAge != previousAge) {
      // if a panel is up wait for all those to finish trying to pop
      while (Gui.Views.BarteringTutorial.Visible || Gui.Views.MoneyTutorial.Visible) {
        yield return null;
      }
      // Mars transitions in place. Other ages switch the world to Earth first. Rockets skips both,
      // since it already ran the moon transition.
      if (lastUnlockedAge.Name == "Mars") {
        Game.Instance.DoAgeTransition (previousAge, lastUnlockedAge);
      } else if (Tech.Name != "Rockets") {
        Game.Instance.ChangeWorld ("Earth");
        Game.Instance.DoAgeTransition (previousAge, lastUnlockedAge);
      }
      DinoAnalytics.RegisterNewAgeEvent (lastUnlockedAge);
      Achievements.AchievementManager.Instance.NotifyAgeUnlocked (lastUnlockedAge);
    } else if (Tech.Multiplier.TargetType == IMultiplierTargetType.Building && Tech.Multiplier.Base > 1 && stats != null) {
      var pos = stats.BuildingBehaviour.transform.position;
      pos.y = -5;
      Game.Instance.WorldCamera.LookAt (pos, .4f);
      yield return new UnityEngine.WaitForSeconds (.6f);
      if (stats.GenerationUpgradeTimeline) {
        stats.GenerationUpgradeTimeline.Play ();
      }
    }
    // Every path after the freeze reaches this step, so the frozen displays are unfrozen.
    if (stats != null) {
      stats.UpdateState ();
      stats.GenerationContinuous.Unfreeze ();
      stats.GenerationDiscrete.Unfreeze ();
    }
  }

  void OnEnable () {
    // Evaluates the timeline on enable so its pose matches its current time before UpdateState
    // runs.
    UnlockTimeline.Evaluate ();
    UpdateState ();
  }

  void UpdateState () {
    if (!gameObject.activeInHierarchy) {
      return;
    }
    if (Tech == null || string.IsNullOrEmpty (Tech.Name)) {
      return;
    }
    var price = Game.Instance.Incremental.GetPrice (Tech.IncrementalUpgrade);
    PriceText.SetBigNumShort ("Amount", price.Amount);
    PriceText.SetString ("Currency", GuiHelper.CurrencySprite (price.Currency));
    var unlocked = Game.Instance.Incremental.IsTechUnlocked (Tech.Name);
    Button.interactable = Game.Instance.Incremental.CanBuy (Tech.IncrementalUpgrade);
    // While not playing, the timeline is snapped to 1 if unlocked or 0 if locked, then evaluated.
    // A running unlock animation is therefore not cut off.
    if (UnlockTimeline.state != UnityEngine.Playables.PlayState.Playing) {
      if (UnlockTimeline.time != (unlocked ? 1 : 0)) {
        UnlockTimeline.time = unlocked ? 1 : 0;
        UnlockTimeline.Evaluate ();
      }
    }
    // Counts the current age's techs by unlock state to pick the click sound step.
    int unlockedInAge = 0;
    int lockedInAge = 0;
    var currentAge = Game.Instance.Incremental.LastUnlockedAge ();
    for (int i = 0; i < Game.Instance.Incremental.TechStates.Count; i++) {
      var techState = Game.Instance.Incremental.TechStates [i];
      if (techState.Tech.Age == currentAge.Name) {
        if (techState.Unlocked) {
          unlockedInAge++;
        } else {
          lockedInAge++;
        }
      }
    }
    // With exactly one tech left locked, the sequence resets to 3. Otherwise it resets to the
    // unlocked count, so 2 unlocked gives 2.
    if (lockedInAge == 1) {
      Button.ClickAudio.ResetSequence (3);
    } else {
      Button.ClickAudio.ResetSequence (unlockedInAge);
    }
  }
}
