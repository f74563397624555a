/*
 * Offers the offline-earnings bonus. Show fills in the elapsed time and one cloned line for each
 * currency that gained a positive amount, then binds Yes to a video ad. When the ad's completion
 * callback runs, every increment in the progress is added and the reward view appears.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class OfflineOfferPanel : Panel
{
    public TextSource Time;
    public TextSource Amount;
    public Button YesButton;
    public Button NoButton;

    private List<TextSource> generatedAmounts = new List<TextSource>();

    public override void Start()
    {
        base.Start();
        NoButton.onClick.AddListener(Hide);
    }

    public void Show(OfflineProgress progress)
    {
        base.Show();

        Time.SetString("Time", GuiHelper.TimeToString(progress.TimeSpan));
        Time.Apply();

        // Amount serves only as a template; it stays hidden, and the clones made from it are the
        // lines that show.
        Amount.gameObject.SetActive(false);

        // Clones from an earlier Show are destroyed first, so lines do not pile up across calls.
        for (int i = 0; i < generatedAmounts.Count; i++)
        {
            Destroy(generatedAmounts[i].gameObject);
        }

        generatedAmounts.Clear();

        // Clones are inserted from the template's position onward, in Diff order: with the
        // template at index 2 and two positive increments, the clones take indexes 2 and 3 and the
        // template moves to 4.
        int index = Amount.transform.GetSiblingIndex();

        for (int i = 0; i < progress.Diff.Count; i++)
        {
            var increment = progress.Diff[i];

            if (increment.Amount <= 0)
            {
                continue;
            }

            TextSource ts = Instantiate(
                Amount.gameObject, 
                Amount.transform.position, 
                Amount.transform.rotation, 
                Amount.transform.parent)
            .GetComponent<TextSource>();

            ts.transform.SetSiblingIndex(index++);
            ts.gameObject.SetActive(true);
            generatedAmounts.Add(ts);
            ts.SetString("Currency", GuiHelper.CurrencySprite(increment.Currency));
            ts.SetBigNum("Amount", increment.Amount);
            ts.Apply();
        }

        // Clearing first leaves only the handler for the current progress.
        YesButton.onClick.RemoveAllListeners();
        YesButton.onClick.AddListener(() => ShowAd(progress));
    }

    void ShowAd(OfflineProgress progress)
    {
        Hide();
        Game.Instance.StartCoroutine(AdManager.Instance.ShowVideo(() =>
        {
            if (progress.Diff != null)
            {
                for (int i = 0; i < progress.Diff.Count; i++)
                {
                    Game.Instance.Incremental.IncrementAmount(progress.Diff[i]);
                }
            }
            MissionsManager.Inst.MissionEvent(MissionData.MissionType.UseOfflineOffer);
            Gui.Views.OfflineReward.Show();
        }, null));
    }

    public override bool HandlesBackButton => true;

    public override void OnBackButton()
    {
        Hide();
    }
}
