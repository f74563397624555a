/*
 * Confirmation panel for prestige. When shown, it writes into the prompt text the multiplier that
 * the currently generated prestige points would give, and it turns on a separate prompt camera.
 * Yes hides the panel and then runs the game's prestige; No and the back button only hide it. Both
 * hide paths switch the camera off again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AsteroidPromptPanel : Panel
{
    public Button YesButton;
    public Button NoButton;

    public TextSource PromptText;

    public override void Start()
    {
        base.Start();
        YesButton.onClick.AddListener(Prestige);
        NoButton.onClick.AddListener(Hide);
    }

    public override void ShowInstant()
    {
        base.ShowInstant();
        // The multiplier is placed in the text rounded to two decimals, e.g. 1.23456 becomes 1.23.
        double percent = Game.Instance.Incremental.MultiplierForPrestigePoints(Game.Instance.Incremental.PrestigePointsGenerated).Value;
        PromptText.SetString("Percent", Math.Round(percent, 2).ToString());
        PromptText.Apply();

        Game.Instance.World.AsteroidPromptCamera.SetActive(true);
    }

    public override void Hide()
    {
        // The guard lets Hide run while the game is not ready or when the camera reference is
        // null.
        if (Game.Instance.Ready && Game.Instance.World.AsteroidPromptCamera != null)
            Game.Instance.World.AsteroidPromptCamera.SetActive(false);
        
        base.Hide();
    }

    public override void HideInstant()
    {
        base.HideInstant();
        if (Game.Instance.Ready && Game.Instance.World.AsteroidPromptCamera != null)
            Game.Instance.World.AsteroidPromptCamera.SetActive(false);
    }

    private void Prestige()
    {
        // Hiding first switches the prompt camera off before prestige runs.
        Hide();
        Game.Instance.DoPrestige();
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
        Hide();
    }
}
