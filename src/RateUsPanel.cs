/*
 * Asks the player to rate the game and records the answer in the save. Later reschedules the
 * prompt, while Never and Yes turn off further prompts. Yes also opens the store page, hides the
 * panel and then shows the OfflineReward view once, either after half a second or when the app
 * resumes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Collections;

public class RateUsPanel : Panel
{
    public Button LaterButton;
    public Button NeverButton;
    public Button YesButton;

    /// <summary>
    /// Eligible only on Android, iOS or in the editor, once the game is ready, with more than two
    /// dinos (three or more), after the scheduled time has passed and when prompts are not
    /// disabled.
    /// </summary>
    public bool ShouldShow =>
        !SaveManager.Current.RateUsDisabled &&
        (Application.platform == RuntimePlatform.Android ||
        Application.platform == RuntimePlatform.IPhonePlayer ||
        Application.isEditor) &&
        Game.Instance.Ready &&
        SaveManager.Current.IncrementalState.DinosTotal > 2 &&
        SaveManager.Current.NextRateUsTime < System.DateTime.Now;

    public override void Start()
    {
        base.Start();
        LaterButton.onClick.AddListener(Later);
        NeverButton.onClick.AddListener(Never);
        YesButton.onClick.AddListener(Yes);
    }

    void Later()
    {
        Game.Instance.ScheduleRateUs();
        Hide();
    }

    void Never()
    {
        SaveManager.Current.RateUsDisabled = true;
        Hide();
    }

    void Yes()
    {
        SaveManager.Current.RateUsDisabled = true;

        try
        {
            Application.OpenURL("market://details?id=com.example.game");
        }
        catch(System.Exception ex)
        {
            Debug.LogError(ex);
        }

        // Whichever comes first, the half-second wait or the resume, clears thankyou and shows the
        // view; the other then does nothing.
        StartCoroutine(ThankYou());
    }

    void OnApplicationPause(bool paused)
    {
        if (!paused && thankyou)
        {
            thankyou = false;
            Gui.Views.OfflineReward.Show();
        }
    }

    bool thankyou = false;

    IEnumerator ThankYou()
    {
        thankyou = true;
        Hide();
        yield return new WaitForSeconds(0.5f);
        if (thankyou)
        {
            thankyou = false;
            Gui.Views.OfflineReward.Show();
        }
    }

    enum ActionType
    {
        Wait,
        Later,
        Never,
        Yes
    }

    public override bool HandlesBackButton => true;

    public override void OnBackButton()
    {
        Later();
    }
}
