/// <summary>
/// Holds a bar of age sections that can expand to show every tech list. Init waits for the game,
/// builds one TechAgeItem per age and centres the scroll on the latest unlocked age. Toggle flips
/// the shared visible state, animates the bar and forwards the state to each age item. Update eases
/// the scroll back toward the latest age once the user stops dragging, snapping instead right after
/// enable. It also switches the side padding between 200 and 800 by screen aspect.
/// </summary>
public class TechListPanel : Panel {

  public TechAgeItem AgeTemplate;
  public PomeloScrollRect AgesScroll;
  public UnityEngine.GameObject TechsBackground;
  public TMPro.TMP_Text AgeChangeTitle;
  public UnityEngine.UI.Button CloseButton;
  public UnityEngine.UI.HorizontalLayoutGroup ContentLayout;

  System.Collections.Generic.List<TechAgeItem> ageItems = new System.Collections.Generic.List<TechAgeItem> ();
  /// <summary>
  /// SmoothDamp velocity, zeroed while the user drags.
  /// </summary>
  float scrollVelocity;
  /// <summary>
  /// Last time the scroll moved; re-centring waits until 0.2 s after it.
  /// </summary>
  float lastScrollingTime;
  /// <summary>
  /// Set when the scroll should return to the target age.
  /// </summary>
  bool dirtyScroll;
  Age lastScrollAge;
  bool techsVisible;
  /// <summary>
  /// When set, the next re-centre snaps instead of easing. Enable sets it, and dragging or an age
  /// change clears it.
  /// </summary>
  bool jumpScroll = true;

  public bool TechsVisible {
    get {
      return techsVisible;
    }
  }

  public override void Start () {
    base.Start ();
    TechsBackground.SetActive (false);
    // Init runs as a coroutine on Game.Instance and first waits until the game is ready.
    Game.Instance.StartCoroutine (Init ());
  }

  void OnEnable () {
    dirtyScroll = true;
    jumpScroll = true;
  }

  System.Collections.IEnumerator Init () {
    while (!Game.Instance.Ready) {
      yield return null;
    }
    foreach (var age in ResourceList<Age, Ages>.List) {
      var ageItem = Instantiate (AgeTemplate, AgeTemplate.transform.position, AgeTemplate.transform.rotation, AgeTemplate.transform.parent);
      ageItem.Setup (age, this);
      ageItems.Add (ageItem);
    }
    AgeTemplate.gameObject.SetActive (false);
    if (CloseButton) {
      CloseButton.onClick.AddListener (() => {
        Toggle (false);
      });
      CloseButton.gameObject.SetActive (false);
    }
    // Waits one frame after creating the items, then reads their positions to centre the scroll.
    yield return null;
    ResetPosition ();
  }

  public override void ShowInstant () {
    base.ShowInstant ();
    ResetPosition ();
  }

  public override void Hide () {
    base.Hide ();
    // Hiding the panel collapses the techs without animation.
    Toggle (false, false);
  }

  public void ResetPosition () {
    if (ageItems == null || ageItems.Count == 0) {
      return;
    }
    AgesScroll.horizontalNormalizedPosition = TargetScrollPosition ();
  }

  public void Toggle () {
    Toggle (!techsVisible);
  }

  public void Toggle (bool active, bool animated = true) {
    // A call with the current state returns early, so the animations are not replayed.
    if (techsVisible == active) {
      return;
    }
    techsVisible = active;
    // The expanded state raises the viewport's top edge by 200.
    AgesScroll.viewport.offsetMax = techsVisible ? new UnityEngine.Vector2 (0, 200) : UnityEngine.Vector2.zero;
    if (techsVisible) {
      if (animated) {
        Play ("AgesIntro");
      } else {
        Sample ("AgesIntro", 1);
      }
      TechsBackground.SetActive (true);
      if (CloseButton) {
        CloseButton.gameObject.SetActive (true);
      }
    } else {
      if (CloseButton) {
        CloseButton.gameObject.SetActive (false);
      }
      if (animated) {
        // The background is turned off only after the outro finishes. The instant path samples the
        // end frame and turns it off at once.
        Play ("AgesOutro", delegate {
          TechsBackground.SetActive (false);
        });
      } else {
        Sample ("AgesOutro", 1);
        TechsBackground.SetActive (false);
      }
    }
    foreach (var ageItem in ageItems) {
      ageItem.ToggleList (techsVisible);
    }
  }

  protected override void Update () {
    base.Update ();
    // Re-centres only when flagged, with the scroll at rest, items present, and more than 0.2 s
    // since the scroll last moved.
    if (dirtyScroll && AgesScroll.IsStatic && ageItems.Count > 0 && UnityEngine.Time.time - lastScrollingTime > .2f) {
      var targetScroll = TargetScrollPosition ();
      AgesScroll.horizontalNormalizedPosition = UnityEngine.Mathf.SmoothDamp (AgesScroll.horizontalNormalizedPosition, targetScroll, ref scrollVelocity, .5f, 10000);
      // The scroll stays flagged while more than 0.001 from the target. Once within that, it snaps
      // to the target. With jumpScroll set, it snaps on the first frame.
      dirtyScroll = UnityEngine.Mathf.Abs (targetScroll - AgesScroll.horizontalNormalizedPosition) > .001f;
      if (!dirtyScroll || jumpScroll) {
        AgesScroll.horizontalNormalizedPosition = targetScroll;
      }
      lastScrollAge = Game.Instance.Incremental.LastUnlockedAge ();
    } else if (!AgesScroll.IsStatic) {
      scrollVelocity = 0;
      lastScrollingTime = UnityEngine.Time.time;
      dirtyScroll = true;
      jumpScroll = false;
    } else if (lastScrollAge != Game.Instance.Incremental.LastUnlockedAge ()) {
      dirtyScroll = true;
      jumpScroll = false;
    }
    // Padding becomes 800 when width over height exceeds 0.75, and 200 at or below that. For
    // example, 1080 by 1920 gives 0.5625, so 200. Any other padding value is left alone.
    if (ContentLayout.padding.left == 200 && UnityEngine.Screen.width * 1f / UnityEngine.Screen.height > .75f) {
      ContentLayout.padding = new UnityEngine.RectOffset (800, 800, 0, 0);
    } else if (ContentLayout.padding.left == 800 && UnityEngine.Screen.width * 1f / UnityEngine.Screen.height <= .75f) {
      ContentLayout.padding = new UnityEngine.RectOffset (200, 200, 0, 0);
    }
  }

  float TargetScrollPosition () {
    var targetAge = Game.Instance.Incremental.LastUnlockedAge ();
    // Falls back to the first item if no item matches the last unlocked age.
    var targetItem = ageItems [0];
    for (int i = 0; i < ageItems.Count; i++) {
      if (ageItems [i].Age == targetAge) {
        targetItem = ageItems [i];
        break;
      }
    }
    // Subtracts half the viewport width from the item's anchored x, then divides by the content
    // width. For example, an item at 1500, a viewport 1000 wide and content 4000 wide give 0.25.
    return (targetItem.RectTransform.anchoredPosition.x - AgesScroll.viewport.rect.width / 2) / AgesScroll.content.sizeDelta.x;
  }

  public override bool HandlesBackButton {
    get {
      // The back button is claimed only while the techs are expanded, and pressing it collapses
      // them.
      return techsVisible;
    }
  }

  public override void OnBackButton () {
    Toggle (false);
  }

  public bool ShowingNewTechTutorial () {
    foreach (var item in ageItems) {
      if (item.NewTechTutorial.activeSelf) {
        return true;
      }
    }
    return false;
  }
}
