/*
 * One-screen tutorial panel that pops itself from its OK button or from the back button, which it
 * claims to handle.
 */
using UnityEngine.UI;

public class BarteringTutorial : Panel
{
    public Button OkButton;

    public override void Start()
    {
        base.Start();

        OkButton.onClick.AddListener(Pop);
    }

    public override bool HandlesBackButton
    {
        get
        {
            return true;
        }
    }

    public override void OnBackButton()
    {
        Pop();
    }
}
