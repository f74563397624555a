/// <summary>
/// Two-tap skip confirmation: the first tap reveals the text for two seconds, and a second tap
/// while the text is still shown sets Skipped. Show hides the text and clears Skipped.
/// </summary>
public class SkipPanel : Panel {
  public UnityEngine.UI.Button Button;
  public TMPro.TMP_Text Text;

  public bool Skipped;

  public override void Start () {
    base.Start ();
    Button.onClick.AddListener (Tap);
  }

  public override void Show () {
    base.Show ();
    Text.gameObject.SetActive (false);
    Skipped = false;
  }

  void Tap () {
    if (!Text.gameObject.activeSelf) {
      Text.gameObject.SetActive (true);
      StartCoroutine (Timeout ());
    } else {
      Skipped = true;
    }
  }

  System.Collections.IEnumerator Timeout () {
    yield return new UnityEngine.WaitForSeconds (2f);
    Text.gameObject.SetActive (false);
  }

}
