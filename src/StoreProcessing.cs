/// <summary>
/// Store wait panel with two states: Show displays the processing indicator, and ShowError swaps it
/// for the error view. The on-screen back button and the hardware back button close the panel only
/// in the error state.
/// </summary>
public class StoreProcessing : Panel {

  public UnityEngine.UI.Button BackButton;
  public UnityEngine.GameObject Error;
  public UnityEngine.GameObject Processing;

  bool showingError;

  public override void Start () {
    base.Start ();
    BackButton.onClick.AddListener (Back);
  }

  void Back () {
    if (showingError && Visible) {
      Hide ();
    }
  }

  public override void Show () {
    base.Show ();
    showingError = false;
    Error.SetActive (false);
    Processing.SetActive (true);
  }

  public void ShowError () {
    // Calls base.Show directly so the override does not reset the error state.
    base.Show ();
    Error.SetActive (true);
    Processing.SetActive (false);
    showingError = true;
  }

  public override bool HandlesBackButton {
    get {
      return true;
    }
  }

  public override void OnBackButton () {
    Back ();
  }

}
