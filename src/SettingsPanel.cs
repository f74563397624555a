/*
 * Settings panel with music and sound-effect toggles that are saved and applied at once, an
 * achievements view, and Google Play sign-in or purchase restore depending on platform. It also
 * has a hidden button that opens the secret settings after repeated taps. Opening the panel resets
 * the tap count and refreshes the sign-in text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SettingsPanel : Panel
{
    public Button Achievements;
    public Button RestorePurchases;
    public Button GooglePlay;
    public ToggleButton Music;
    public ToggleButton SFX;
    public GameObject GooglePlayContainer;
    public GameObject RestorePurchasesContainer;
    public TMP_Text GooglePlayText;
    public Button HiddenButton;

    private int hiddenCount;

    public override void Start()
    {
        base.Start();

        Achievements.onClick.AddListener(() =>
        {
            GameServices.ShowAchievements(() => UpdateGameServicesTexts());
        });

        RestorePurchases.onClick.AddListener(() =>
        {
            Purchaser.Instance.RestorePurchases();
        });

        // The Google Play row shows only on Android and Android TV, and the restore row only on
        // iOS and Apple TV.
        GooglePlayContainer.SetActive(Gui.Android || Gui.AndroidTV);
        RestorePurchasesContainer.SetActive(Gui.AppleTV || Gui.iOS);

        Music.Toggle = SaveManager.Current.Music;

        Music.onClick.AddListener(()=> {
            // Flips the visible toggle, stores the new value in the save, then asks the game to
            // update its audio.
            Music.Toggle = !Music.Toggle;
            SaveManager.Current.Music = Music.Toggle;
            Game.Instance.UpdateMusicAndSFX();
        });

        SFX.Toggle = SaveManager.Current.SFX;

        SFX.onClick.AddListener(() => {
            SFX.Toggle = !SFX.Toggle;
            SaveManager.Current.SFX = SFX.Toggle;
            Game.Instance.UpdateMusicAndSFX();
        });

        GooglePlay.onClick.AddListener(() => 
        {
            if (GooglePlayManager.Instance.LoggedIn)
            {
                GooglePlayManager.Instance.Logout();
                UpdateGameServicesTexts();
            }
            else
            {
                GameServices.LoadGooglePlayServices(true, () => UpdateGameServicesTexts());
            }
        });

        HiddenButton.onClick.AddListener(() =>
        {
            Debug.Log("hidden clock");
            hiddenCount++;

            // Fires from the sixteenth tap onward, and every later tap calls Push again until
            // ShowInstant resets the count.
            if (hiddenCount > 15)
            {
                Gui.Views.SecretSettings.Push();
            }
        });

        LocalizationHelper.LocalizeFont(GooglePlayText);
    }

    public override void ShowInstant()
    {
        base.ShowInstant();
        UpdateGameServicesTexts();
        hiddenCount = 0;
    }

    void UpdateGameServicesTexts()
    {
        // Skipped when the text is inactive, for example on platforms where the Google Play row is
        // hidden.
        if (GooglePlayText.gameObject.activeInHierarchy)
            GooglePlayText.text = GooglePlayManager.Instance.LoggedIn ? I2.Loc.ScriptLocalization.Logout : I2.Loc.ScriptLocalization.Login;
    }

    public override bool HandlesBackButton => true;

    public override void OnBackButton()
    {
        if (Visible)
        {
            // Goes through the main-menu button, so the button's open and close graphics switch
            // back along with the panel.
            Gui.Views.MainMenu.Settings.Click();
        }
    }
}
