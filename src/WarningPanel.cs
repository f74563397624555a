/*
 * Dialog that shows a warning message and hides when its OK button is clicked.
 */
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Panel to display a warning.
/// </summary>
public class WarningPanel : Panel {
    #region Public Variables
    
    public Button OkButton;
    public TextMeshProUGUI Text;
    #endregion

    #region Public
    
    public override void Start() {
        OkButton.onClick.AddListener(Hide);
    }

    public void Show(string message) {
        base.Show();
        // The message is written after base.Show has run.
        Text.text = message;
    }
    
    #endregion
}
