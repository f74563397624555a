using TMPro;
using UnityEngine.UI;

/// <summary>
/// Announces a newly bought dino.
/// </summary>
public class DinoUnlockPanel : Panel
{
    public TMP_Text DinoName;
    public Button OkButton;

    public override void Start()
    {
        base.Start();
        OkButton.onClick.AddListener(Pop);
    }

    public void Push(DinoBehaviour dino)
    {
        DinoName.text = dino.Dino.DisplayName;
        // Game.BuyDino only spawns the new dino; it walks from its announcement on.
        dino.StartMoving();
        if (dino.UnlockAudio != null)
        {
            dino.UnlockAudio.Play();
        }
        Push();
    }

    public override bool HandlesBackButton => true;

    public override void OnBackButton() => Pop();
}
