/*
 * Drives the main menu. Once the game is ready, it links the Settings, Shop and AdBoost buttons to
 * their panels and groups them with the top-bar buttons, and it hides Shop when purchases are off.
 * Every half second of real time, it refreshes the ad-boost countdown, runs or stops the boost
 * timeline and glow, and shows or hides the gift marker and the shop-gift tutorial.
 */
using UnityEngine;
using UnityEngine.Playables;
using System.Collections;
using System;

public class MainMenuPanel : Panel
{
    public MainMenuButton Settings;
    public MainMenuButton Shop;
    public MainMenuButton AdBoost;
    public GameObject NewMarker;
    public TextSource AdBoostTimer;
    public PlayableDirector AdBoostTimeline;
    public GameObject AdBoostGlow;
    public GameObject VisitShopForGiftTutorial;

    public override void Start()
    {
        base.Start();
        // Polls every frame until Game.Instance.Ready before it touches other views.
        Game.Instance.StartCoroutine(Setup());
        VisitShopForGiftTutorial.SetActive(false);
    }

    IEnumerator Setup()
    {
        while (!Game.Instance.Ready)
        {
            yield return null;
        }

        var otherButtons = new MainMenuButton[] { Settings, Shop, AdBoost, Gui.Views.TopBar.DinoButton, Gui.Views.TopBar.MissionsButton };
        // The three buttons share one array, so opening any of them closes the others and the
        // top-bar Dino and Missions panels.
        Settings.OtherButtons = Shop.OtherButtons = AdBoost.OtherButtons = otherButtons;

        Settings.Panel = Gui.Views.Settings;
        Shop.Panel = Gui.Views.Shop;
        AdBoost.Panel = Gui.Views.AdBoost;

        if (AdBoostGlow)
        {
            AdBoostGlow.SetActive(false);
        }

        if (!Purchaser.Instance.UseIAPs)
        {
            Shop.gameObject.SetActive(false);
        }
    }

    float lastUpdate = 0;

    protected override void Update()
    {
        base.Update();

        // realtimeSinceStartup keeps counting when timeScale is zero, so this half-second throttle
        // still runs while game time is paused.
        if (Time.realtimeSinceStartup - lastUpdate > 0.5)
        {
            lastUpdate = Time.realtimeSinceStartup;

            var time = SaveManager.Current.AdBoostEndTime - DateTime.Now;

            if (time < TimeSpan.Zero)
            {
                time = TimeSpan.Zero;
            }

            // Drops sub-second ticks so the countdown steps in whole seconds; for example, 1 min
            // 5.8 s remaining shows as 1 min 5 s.
            time = new TimeSpan(time.Ticks - (time.Ticks % TimeSpan.TicksPerSecond));

            AdBoostTimer.SetTimeSpan("Time", time);
            AdBoostTimer.Apply();

            // The boost is offered only when the previous one has run out, AdManager reports
            // VRAvailable and the start tutorial is complete.
            var offerBoost = time == TimeSpan.Zero && AdManager.Instance.VRAvailable && SaveManager.Current.StartTutorialComplete;

            if (offerBoost && AdBoostTimeline.state != PlayState.Playing)
            {                
                if (AdBoostGlow)
                {
                    AdBoostGlow.SetActive(true);
                }

                AdBoostTimeline.Play();
            }
            else if (!offerBoost)
            {                
                // A nonzero time means the timeline was left partway through, so it is stopped
                // even when it is not playing, and the glow is turned off with it.
                if (AdBoostTimeline.state == PlayState.Playing || AdBoostTimeline.time != 0)
                {                    
                    AdBoostTimeline.Stop();

                    if (AdBoostGlow)
                    {
                        AdBoostGlow.SetActive(false);
                    }
                }                
            }

            if (GiftManager.HasGiftAvailable)
            {
                NewMarker.SetActive(true);
                VisitShopForGiftTutorial.SetActive(!SaveManager.Current.VisitShopForGiftTutorialComplete);
            }
            else
            {
                NewMarker.SetActive(false);
                VisitShopForGiftTutorial.SetActive(false);
            }
        }
    }
}
