/// <summary>
/// Runs the opening tutorial in two ways. StartTutorial hands the steps to a StepsTutorial and
/// saves progress at safe steps. TutorialCoroutine drives a scripted sequence by polling game state
/// once per frame. Both paths pop the tech list view on entry, push it back at the end, mark the
/// tutorial complete and save. Update keeps the farm purchase HUD placed over the first building
/// site once the game is ready.
/// </summary>
public class StartTutorialPanel : Panel {

  public UnityEngine.GameObject TapTheWorld;
  public TextSource TapTheWorldText;
  public float CameraTransitionTime = .4f;

  public BuildingHUDBase BuyFarm;

  public StepsTutorial tutorial;

  public event System.Action onTutorialDone;

  public void StartTutorial () {
    Show ();
    // Force pop the research lab disabling access to the menu
    Gui.Views.TechList.Pop ();
    // Removing each handler before adding it keeps a repeated StartTutorial call from subscribing
    // the handlers twice.
    tutorial.onStep -= OnTutorialStep;
    tutorial.onStep += OnTutorialStep;
    tutorial.onTutorialDone -= OnTutorialDone;
    tutorial.onTutorialDone += OnTutorialDone;
    // Resumes from the last step that was saved as safe.
    tutorial.StartTutorial (SaveManager.Current.StartTutorialStep);
  }

  void OnTutorialDone () {
    // Hand back the view stack
    Gui.Views.TechList.Push ();
    SaveManager.Current.StartTutorialComplete = true;
    if (onTutorialDone != null) {
      onTutorialDone ();
    }
    SaveManager.Save ();
    Hide ();
  }

  void OnTutorialStep (int aStep, bool isSafe) {
    // Only steps reported as safe are persisted, so a resume never starts partway through an
    // unsafe step.
    if (isSafe) {
      SaveManager.Current.StartTutorialStep = aStep;
      SaveManager.Save ();
    }
  }

  public System.Collections.IEnumerator TutorialCoroutine () {
    Show ();
    // Force pop the research lab disabling access to the menu
    Gui.Views.TechList.Pop ();
    TapTheWorld.SetActive (true);
    BuyFarm.gameObject.SetActive (false);

    // The first prompt changes after the first tap and the second after the tap count passes one.
    while (Game.Instance.Incremental.GetAmount (IncrementalCurrency.Taps).Amount == 0) {
      yield return null;
    }
    Play ("TapText");
    TapTheWorldText.SetLocalizedKey ("TapTheWorldAgain");
    while (Game.Instance.Incremental.GetAmount (IncrementalCurrency.Taps).Amount == 1) {
      yield return null;
    }
    Play ("TapText");
    TapTheWorldText.SetLocalizedKey ("TapTheWorldAgainAndAgain");
    // The tap prompt hides once taps reach the first dino cost, or earlier if a dino already
    // exists.
    while (Game.Instance.Incremental.GetAmount (IncrementalCurrency.Taps).Amount < GameVars.DinoCosts [0].Amount &&
      Game.Instance.Incremental.DinosTotal == 0) {
      yield return null;
    }
    TapTheWorld.SetActive (false);
    while (Game.Instance.Incremental.DinosTotal == 0) {
      yield return null;
    }
    Gui.Views.TopBar.Play ("DinoTutorial");
    while (Gui.Views.DinoUnlock.Visible) {
      yield return null;
    }
    BuyFarm.gameObject.SetActive (true);
    // Waits until a Workplace1 building exists, then looks it up again to get that instance for
    // the camera and the HUD.
    while (Game.Instance.Incremental.GetBuildingOfType (ResourceList<BuildingType, BuildingTypes>.ByName ("Workplace1")) == null) {
      yield return null;
    }
    BuyFarm.gameObject.SetActive (false);
    var farm = Game.Instance.Incremental.GetBuildingOfType (ResourceList<BuildingType, BuildingTypes>.ByName ("Workplace1"));
    var hud = Gui.Views.BuildingStats.GetBuildingHud (farm);
    Game.Instance.WorldCamera.LookAt (hud.BuildingBehaviour.transform.position + GameVars.BuildingCenterOffset, CameraTransitionTime);
    Game.Instance.WorldCamera.Distance = 100;
    Game.Instance.WorldCamera.TransitionFromCustom (Game.Instance.WorldCamera.CustomFollow, CameraTransitionTime);
    while (Gui.Views.BuildingCreate.Visible) {
      yield return null;
    }
    // Drag and zoom stay locked through both stats steps and their exit animation, so the camera
    // keeps the farm framed.
    Game.Instance.WorldCamera.EnableDrag = false;
    Game.Instance.WorldCamera.EnableZoom = false;
    Play ("BuildingStats1");
    while (!m_Next) {yield return null;}
    m_Next = false;
    Play ("BuildingStats2");
    while (!m_Next) {yield return null;}
    m_Next = false;
    Play ("BuildingStatsExit");
    while (IsPlaying) {
      yield return null;
    }
    Game.Instance.WorldCamera.EnableDrag = true;
    Game.Instance.WorldCamera.EnableZoom = true;
    hud.TapTutorial.SetActive (true);
    // The tap hint stays until the farm reaches improvement level 2.
    while (farm.ImprovementLevel < 2) {
      yield return null;
    }
    hud.TapTutorial.SetActive (false);
    while (IsPlaying) {
      yield return null;
    }
    Hide ();
    // Hand back the view stack
    Gui.Views.TechList.Push ();
    SaveManager.Current.StartTutorialComplete = true;
    SaveManager.Save ();
  }

  /// <summary>
  /// Polled by TutorialCoroutine between the building stats steps, and reset after each use.
  /// </summary>
  bool m_Next;

  protected override void Update () {
    base.Update ();
    if (!Game.Instance.Ready) {
      return;
    }
    // Follows the first building site every frame, so the buy HUD stays over it while the camera
    // moves. This is skipped until Game.Instance is ready.
    BuyFarm.Position(Game.Instance.World.BuildingSites [0].Content.transform.position);
  }

  public void Next () {
    tutorial.Input ();
  }

}
