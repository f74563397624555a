/*
 * Panel that trades a rewarded video for a fixed 15-minute time warp of offline progress.
 * AdTimewarpAvailable gates the offer on tutorial completion, video availability, a cooldown since
 * LastAdTimwarp (UTC) and a minimum production rate. Update hides the panel as soon as that check
 * fails. Closing the panel without watching also stamps LastAdTimwarp, so dismissing it starts the
 * same cooldown as using it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AdTimewarpPanel : Panel
{
    public Button AdButton;
    public Button CloseButton;

    bool m_AdBlocked = false;

    public override void Start()
    {
        base.Start();

        if(CloseButton)
            CloseButton.onClick.AddListener(() => 
        {
            SaveManager.Current.LastAdTimwarp = DateTime.UtcNow;
            SaveManager.Save(true);
            Hide();
        });
        
        AdButton.onClick.AddListener(ShowAd);

        if(!Purchaser.Instance.UseIAPs)
        {
        }
    }

    private void ShowAd()
    {
        if (m_AdBlocked)
            return;
        m_AdBlocked = true;
        // The panel hides at once, before the video plays.
        HideInstant();


        Game.Instance.StartCoroutine(AdManager.Instance.ShowVideo(() =>
        {
            ApplyTimewarp();
            m_AdBlocked = false;
        }, () =>
        {
            m_AdBlocked = false;
        }));
    }

    protected override void Update()
    {
        base.Update();

        if(Visible && !AdTimewarpAvailable())
        {
            Hide();
        }
    }

    private void ApplyTimewarp()
    {
        // Seconds of boost still left are passed to the offline simulation, or 0 when no boost is
        // active.
        double boostTime = 0;
        if (SaveManager.Current.AdBoostEndTime > DateTime.Now)
        {
            boostTime = (SaveManager.Current.AdBoostEndTime - DateTime.Now).TotalSeconds;
        }
        TimeSpan timewarpTime = TimeSpan.FromSeconds(15 * 60);

        OfflineProgress progress = Game.Instance.UpdateOfflineTime(timewarpTime, boostTime);

        SaveManager.Current.LastAdTimwarp = DateTime.UtcNow;

        // The warp uses up 15 minutes of the boost, so a boost ending in 1h now ends in 45m. The
        // guard avoids a subtraction below DateTime.MinValue, which would throw.
        if (SaveManager.Current.AdBoostEndTime > DateTime.MinValue + timewarpTime)
        {
            SaveManager.Current.AdBoostEndTime -= timewarpTime;
        }

        SaveManager.Save(true);
        Game.Instance.SaveIncremental();
        Gui.Views.Timewarp.Push(progress);
    }

    public static bool AdTimewarpAvailable()
    {
        if (!SaveManager.Current.StartTutorialComplete)
            return false;
        if(!AdManager.Instance.VRAvailable)
            return false;

        if(DateTime.UtcNow - SaveManager.Current.LastAdTimwarp < GameVars.MaxTimeBetweenAdTimewarp)
        {
            return false;
        }
        

        // The production rate, converted to base currency, must reach the configured minimum.
        if (Game.Instance.Incremental.CurrencyPerSecond < Game.Instance.Incremental.AmountToBaseCurrency(new IncrementalAmount(GameData.Inst.minimumGenerationForAdTimewarp.Currency, GameData.Inst.minimumGenerationForAdTimewarp.Amount)))
        {
            return false;
        }

        return true;
    }
}
