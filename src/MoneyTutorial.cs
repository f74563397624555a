/*
 * A one-off notice panel that closes by popping itself, from either its OK button or the back
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyTutorial : Panel
{
    public Button OkButton;

    public override void Start()
    {
        base.Start();
        OkButton.onClick.AddListener(Pop);
    }

    public override bool HandlesBackButton => true;

    public override void OnBackButton()
    {
        Pop();
    }
}
