/// <summary>
/// Shows one age section of the tech list. Setup creates a row for each tech of that age from the
/// template, subscribes to game and camera changes, then refreshes. UpdateState greys out locked
/// ages and shows a new marker when any tech in the age can be bought. It also sizes a progress bar
/// by the share of techs bought. ToggleList opens the rows only for unlocked ages, and the header
/// button asks the owning TechListPanel to toggle every age at once.
/// </summary>
public class TechAgeItem : GuiView {

  public TMPro.TMP_Text TitleText;
  public TechListItem ItemTemplate;

  public UnityEngine.GameObject List;

  public UnityEngine.UI.Button Toggle;
  public UnityEngine.GameObject ButtonIcon;

  public UnityEngine.GameObject NewMarker;
  public UnityEngine.GameObject NewTechTutorial;

  public UnityEngine.UI.Image AgeLineMarker;
  public UnityEngine.RectTransform ProgressLine;
  public UnityEngine.GameObject BeforeLine;

  public UnityEngine.UI.Graphic ToggleOpenGraphic;
  public UnityEngine.UI.Graphic ToggleCloseGraphic;

  public Age Age;

  TechListPanel techList;
  UnityEngine.RectTransform rectTransform;

  public AudioEvent OpenSound;
  public AudioEvent CloseSound;

  public UnityEngine.RectTransform RectTransform {
    get {
      // The RectTransform is looked up on first access and cached.
      if (rectTransform == null) {
        rectTransform = GetComponent <UnityEngine.RectTransform> ();
      }
      return rectTransform;
    }
  }

  public void Setup (Age age, TechListPanel techList) {
    Age = age;
    this.techList = techList;
    LocalizationHelper.LocalizeFont (TitleText);
    TitleText.text = age.DisplayName.ToUpper ();
    // The line before the first entry is shown only for the age named Paleo.
    BeforeLine.SetActive (age.Name == "Paleo");
    foreach (var t in ResourceList<Tech, Techs>.List) {
      if (t.Age == age.Name) {
        // Clones share the template's parent, so the rows land in the same layout. The template
        // itself is hidden afterwards.
        var techItem = Instantiate (ItemTemplate, ItemTemplate.transform.position, ItemTemplate.transform.rotation, ItemTemplate.transform.parent);
        techItem.Setup (t);
      }
    }
    List.SetActive (false);
    ItemTemplate.gameObject.SetActive (false);
    // Removing before adding keeps a repeated Setup call from subscribing to OnChange twice.
    Game.Instance.Incremental.OnChange -= UpdateState;
    Game.Instance.Incremental.OnChange += UpdateState;
    Gui.Views.DinoCamera.onHide += UpdateTutorialState;
    Gui.Views.DinoCamera.onShow += UpdateTutorialState;
    Toggle.onClick.AddListener (ToggleOnClick);
    UpdateState ();
  }
  
  void ToggleOnClick () {
    // The sound is picked from the state before the toggle: the close sound plays while the lists
    // are open.
    if (techList.TechsVisible) {
      CloseSound.Play (AudioManager.GetSource(Gui.Instance.gameObject));
    } else {
      OpenSound.Play (AudioManager.GetSource(Gui.Instance.gameObject));
    }
    techList.Toggle ();
  }

  public void ToggleList (bool active) {
    // A locked age always takes the closing branch, so its list stays hidden even when the panel
    // expands.
    if (active && Game.Instance.Incremental.AgeUnlocked (Age)) {
      Play ("Intro");
      List.SetActive (active);
      Toggle.targetGraphic = ToggleCloseGraphic;
    } else {
      // The list is deactivated only after the Outro animation finishes, so it stays visible while
      // it animates out.
      Play ("Outro", delegate {
        List.SetActive (false);
      });
      Toggle.targetGraphic = ToggleOpenGraphic;
    }

  }

  void OnEnable () {
    UpdateState ();
  }

  void UpdateState () {
    // Skipped while inactive; OnEnable runs it again, so changes made while hidden are picked up.
    if (!gameObject.activeInHierarchy) {
      return;
    }
    var unlocked = Game.Instance.Incremental.AgeUnlocked (Age);
    var nextUnlocked = Game.Instance.Incremental.NextAgeUnlocked (Age);
    Toggle.interactable = unlocked;
    var textColor = unlocked ? UnityEngine.Color.white : new UnityEngine.Color (.3529412f, .3529412f, .3529412f);
    AgeLineMarker.color = textColor;
    TitleText.color = textColor;
    // The icon appears only on the latest unlocked age, the one whose next age is still locked.
    ButtonIcon.SetActive (unlocked && !nextUnlocked);
    var hasNewTech = false;
    int boughtCount = 0;
    int totalCount = 0;
    foreach (var tech in ResourceList<Tech, Techs>.List) {
      if (tech.Age == Age.Name) {
        if (Game.Instance.Incremental.CanBuy (tech.IncrementalUpgrade)) {
          hasNewTech = true;
        }
        if (Game.Instance.Incremental.IsTechUnlocked (tech.Name)) {
          boughtCount++;
        }
        totalCount++;
      }
    }
    if (totalCount > 0) {
      // Bar width is the item's width scaled by bought over total. For example, 3 of 12 techs on
      // an item 400 wide gives 100. An age with no techs leaves the bar unchanged and avoids
      // dividing by zero.
      ProgressLine.sizeDelta = new UnityEngine.Vector2 (boughtCount * RectTransform.sizeDelta.x / totalCount, ProgressLine.sizeDelta.y);
    }
    NewMarker.SetActive (hasNewTech);
    UpdateTutorialState ();
  }

  void UpdateTutorialState () {
    // The hint needs a buyable tech and an unfinished new tech tutorial, and neither the dino
    // camera nor the photo view may be on screen.
    NewTechTutorial.SetActive (NewMarker.activeSelf && !SaveManager.Current.NewTechTutorialComplete && 
      !Gui.Views.DinoCamera.Visible && !Gui.Views.DinoPhoto.Visible);
  }
 }
