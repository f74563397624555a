using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown on the building HUD while a new dino can be bought; opens the dino list.
/// </summary>
public class DinoUnlockButton : MonoBehaviour
{
    public Button Button;

    private void Start()
    {
        // The top bar's dino button is locked during the start tutorial, which is when the first
        // dino is bought through here.
        Button.onClick.AddListener(() => Gui.Views.DinoList.Push());
    }

    public void UpdateState()
    {
        // The dino price depends only on how many dinos are owned, so no dino name is needed.
        gameObject.SetActive(Game.Instance.Incremental.CanBuy(new IncrementalUpgrade { Type = IncrementalUpgradeType.Dino }));
    }
}
