/// <summary>
/// Summarizes offline progress. Push shows the time away and one cloned Amount row per currency
/// gained, replacing the rows from any earlier push. The OK button and the back button both pop the
/// panel.
/// </summary>
public class TimewarpPanel : Panel {

  public TextSource Time;
  public TextSource Amount;
  public UnityEngine.UI.Button OkButton;

  System.Collections.Generic.List<TextSource> generatedAmounts = new System.Collections.Generic.List<TextSource> ();

  public override void Start () {
    base.Start ();
    OkButton.onClick.AddListener (Pop);
  }

  public void Push (OfflineProgress progress) {
    Push ();
    Time.SetString ("Time", GuiHelper.TimeToString (progress.TimeSpan));
    Time.Apply ();
    Amount.gameObject.SetActive (false);
    // Rows from an earlier push are destroyed first, so amounts never stack up.
    for (int i = 0; i < generatedAmounts.Count; i++) {
      Destroy(generatedAmounts[i].gameObject);
    }
    generatedAmounts.Clear ();
    var index = Amount.transform.GetSiblingIndex ();
    for (int i = 0; i < progress.Diff.Count; i++) {
      var d = progress.Diff[i];
      // Currencies with zero or negative change get no row.
      if (d.Amount <= 0) {
        continue;
      }
      var amount = Instantiate (Amount.gameObject, Amount.transform.position, Amount.transform.rotation, Amount.transform.parent).GetComponent<TextSource> ();
      // Clones are inserted from the template's sibling index onward, so they appear where the
      // hidden template sits, in Diff order.
      amount.transform.SetSiblingIndex (index++);
      amount.gameObject.SetActive (true);
      generatedAmounts.Add (amount);
      amount.SetString ("Currency", GuiHelper.CurrencySprite (d.Currency));
      amount.SetBigNum ("Amount", d.Amount);
      amount.Apply ();
    }
  }

  public override bool HandlesBackButton {
    get {
      return true;
    }
  }

  public override void OnBackButton () {
    Pop ();
  }
}
