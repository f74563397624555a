/*
 * Panel that lets the player extend a timed earnings boost, either by watching a rewarded video,
 * limited per calendar day, or by buying a shop item. Both routes end in ApplyBoost, which stacks
 * the boost span onto any time still left, saves, and refreshes the labels. Update refreshes the
 * timer and labels at most every half second of real time. The daily video quota is kept in the
 * save data as the time of the last video and a count for that day. IncrementVideoDayCount writes
 * these values and GetVideosLeft reads them.
 */
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;

public class AdBoostPanel : Panel
{
    public Button AdButton;
    public Button InAppButton;
    public Button CloseButton;
    
    public TextSource TimerText;
    public TextSource MessageText;

    public TextSource InAppText;
    public TextSource InAppCost;
    public TextSource VideosLeftText;

    private float lastUpdate;

    public AudioEvent BuyAudio;
    public AudioEvent NotEnoughAudio;

    /// <summary>
    /// Set while a video is in progress so repeated clicks can't start a second one. Both ShowVideo
    /// callbacks clear it.
    /// </summary>
    bool m_AdBlocked = false;

    public override void Start()
    {
        base.Start();

        if(CloseButton)
            CloseButton.onClick.AddListener(Pop);
        AdButton.onClick.AddListener(() => { ShowAd(); });
        InAppButton.onClick.AddListener(() => { BuyInApp(); });

        // Without IAPs the purchase button is hidden, which leaves only the video route.
        if(!Purchaser.Instance.UseIAPs)
        {
            InAppButton.gameObject.SetActive(false);
        }
    }

    private void ShowAd()
    {
        if (m_AdBlocked)
            return;
        m_AdBlocked = true;

        // The coroutine runs on Game.Instance, so Unity ties it to that object rather than to this
        // panel. On success the day count goes up before ApplyBoost, so the save written there
        // already holds the new count.
        Game.Instance.StartCoroutine(AdManager.Instance.ShowVideo(() =>
        {
            IncrementVideoDayCount();
            ApplyBoost();
            Gui.Views.OfflineReward.Show();
            m_AdBlocked = false;
        }, () =>
        {
            // The other callback only releases the block. It does not count the video or grant the
            // boost.
            m_AdBlocked = false;

        }));
    }

    private void ApplyBoost()
    {
        DateTime now = DateTime.Now;
        // A boost that is still running is extended from its end rather than from now, so
        // durations stack. With 30 minutes left and a 4-hour span, 4h30m remain.
        if (SaveManager.Current.AdBoostEndTime > now)
        {
            now = SaveManager.Current.AdBoostEndTime;
        }
        SaveManager.Current.AdBoostEndTime = now + GameVars.AdBoostTimeSpan;
        MissionsManager.Inst.MissionEvent(MissionData.MissionType.UseBoost);

        SaveManager.Save(true);
        UpdateTexts();
    }

    protected override void Update()
    {
        base.Update();
        // Throttles label refreshes to twice a second of unscaled time.
        if (Time.realtimeSinceStartup - lastUpdate > 0.5f)
        {
            lastUpdate = Time.realtimeSinceStartup;

            UpdateTexts();
        }
    }

    private void UpdateTexts()
    {
        if (SaveManager.Current.AdBoostEndTime > DateTime.Now)
        {
            TimerText.gameObject.SetActive(true);
            TimeSpan time = SaveManager.Current.AdBoostEndTime - DateTime.Now;
            // Drops sub-second ticks so the timer shows whole seconds, e.g. 1:02:03.7 becomes
            // 1:02:03.
            time = new TimeSpan(time.Ticks - (time.Ticks % TimeSpan.TicksPerSecond));

            TimerText.SetTimeSpan("Time", time);
            TimerText.Apply();
        }
        else
        {
            TimerText.gameObject.SetActive(false);
        }


        MessageText.SetInteger("Boost", SaveManager.Current.AdBoostMultiplier);
        MessageText.SetBigNum("Hours", (BigNum)GameVars.AdBoostTimeSpan.TotalHours);

        // The purchase text shows the current ad multiplier plus the shop item's extra multiplier.
        InAppText.SetInteger("Boost", SaveManager.Current.AdBoostMultiplier + ShopItems.AdWatchBoost.Multiplier);
        InAppCost.SetInteger("Cost", ShopItems.AdWatchBoost.Cost);

        int videosLeft = GetVideosLeft();
        AdButton.interactable = AdManager.Instance.VRAvailable && videosLeft > 0;

        // The checks run in order. Unavailability comes first, a full quota shows no text, and
        // then 0, 1 or the plural form with N.
        if (!AdManager.Instance.VRAvailable)
        {
            VideosLeftText.SetText(ScriptLocalization.AdBoostVideoUnavailable);
        }
        else if (videosLeft == GameVars.MaxAdBoostPerDay)
        {
            VideosLeftText.SetText(string.Empty);
        }
        else if (videosLeft == 0)
        {
            VideosLeftText.SetText(ScriptLocalization.AdBoostVideosNone);
        }
        else if (videosLeft == 1)
        {
            VideosLeftText.SetText(ScriptLocalization.AdBoostVideosLeftSingular);
        }
        else
        {
            VideosLeftText.SetText(ScriptLocalization.AdBoostVideosLeft);
            VideosLeftText.SetInteger("N", videosLeft);
        }

        VideosLeftText.Apply();
    }

    /// <summary>
    /// Today's count only applies if the last video was on today's local date; otherwise the full
    /// quota is back. With a max of 5 and 2 watched today the result is 3, and the result never
    /// drops below 0.
    /// </summary>
    private int GetVideosLeft()
    {
        int videosLeft = GameVars.MaxAdBoostPerDay;
        DateTime now = DateTime.Now;
        if (SaveManager.Current.AdBoostLastVideoTime.Date == now.Date)
        {
            videosLeft -= SaveManager.Current.AdBoostDayCount;
            if (videosLeft < 0)
            {
                videosLeft = 0;
            }
        }
        return videosLeft;
    }

    private void IncrementVideoDayCount()
    {
        DateTime now = DateTime.Now;
        // The first video on a new date resets the count to 1. This method doesn't save;
        // ApplyBoost does.
        if (SaveManager.Current.AdBoostLastVideoTime.Date == now.Date)
        {
            SaveManager.Current.AdBoostDayCount++;
        }
        else
        {
            SaveManager.Current.AdBoostDayCount = 1;
        }
        SaveManager.Current.AdBoostLastVideoTime = DateTime.Now;
    }

    private void BuyInApp()
    {
        // If the item can't be bought, the hard-currency prompt opens instead.
        if (ShopItems.AdWatchBoost.CanBuy())
        {
            ShopItems.AdWatchBoost.Buy(false);
            ApplyBoost();
            if (BuyAudio)
                BuyAudio.Play(AudioManager.GetSource(Gui.Instance.gameObject));
        }
        else
        {
            Gui.Views.HardCurrencyPrompt.Push();
            if (NotEnoughAudio)
                NotEnoughAudio.Play(AudioManager.GetSource(Gui.Instance.gameObject));
        }
    }

    public override bool HandlesBackButton
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Back is handled through the main menu's AdBoost button click, and only while this panel is
    /// visible.
    /// </summary>
    public override void OnBackButton()
    {
        if(Visible)
            Gui.Views.MainMenu.AdBoost.Click();
    }
}
