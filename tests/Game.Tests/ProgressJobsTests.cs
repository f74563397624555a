/*
 * Plays whole sessions through GameSession's text commands (tap, click, wait, pause, resume,
 * restart) and checks the progress systems that react: missions and their rewards, achievement
 * reports, notifications scheduled on pause, and the rate-us prompt. Give puts taps straight into
 * the balance, BuyDinos buys through the UI, and Due makes the rate-us prompt due at the next
 * load. Log collects the log lines written while its callback runs, which lets the tests check
 * what was reported or opened.
 */
using System;
using System.Linq;
using Achievements;
using I2.Loc;
using Prime31;
using UnityEngine;
using Xunit;
using static GameSession;

public class ProgressJobsTests
{
    /// <summary>
    /// Each click raises Workplace1 one level; the mission count below shows the build itself
    /// counts as the first level.
    /// </summary>
    const string Improve = "click Canvas/BuildingStats/StatsTemplate(Clone)/ImproveButton";

    static void Give(double taps)
    {
        Game.Instance.Incremental.IncrementAmount(new IncrementalAmount(IncrementalCurrency.Taps, taps));
    }

    // Dinos bought through the dino button on the building cards.
    static void BuyDinos(GameSession session, int count)
    {
        // A million taps covers several dinos at 10, 100 and 1000 taps.
        Give(1000000);
        session.Run("tap WorldEarth");
        // Each pass opens the dino list from the building card, buys, then confirms the unlock
        // announcement.
        for (int i = 0; i < count; i++)
        {
            session.Run("click Canvas/BuildingStats/DinoUnlockButton/Button");
            session.Run("click Canvas/DinoList/BuyButton");
            session.Run("click Canvas/DinoUnlock/OkButton");
        }
    }

    // The prompt's time has passed when the game starts again.
    static void Due(GameSession session)
    {
        // The save is written before the restart so the reloaded game reads the time a minute in
        // the past.
        SaveManager.Current.NextRateUsTime = DateTime.Now.AddMinutes(-1);
        Game.Instance.SaveIncremental();
        session.Restart();
    }

    [Fact]
    public void MissionsCountCompleteAndGiveTheirRewardsUpToTheLast()
    {
        var session = new GameSession();
        var missions = MissionsManager.Inst;
        var menu = Gui.Views.MissionsMenu;
        var button = Gui.Views.TopBar.MissionsButton.GetComponent<MissionsButton>();
        Assert.Equal("Upgrade Berry Bush 5 times", menu.missionContent.ActualText);
        Assert.Equal("10 diamonds", menu.rewardContent.ActualText);

        // Building counts as level 1, so three improvements give level 4 and the fourth completes
        // the five-upgrade mission.
        session.BuildBerryBush(1000);
        for (int i = 0; i < 3; i++)
            session.Run(Improve);
        Assert.Equal(4, missions.GetBuildingLevels("Workplace1"));
        Assert.False(missions.PendingReward);
        // The top bar button switches between its two sprites as PendingReward changes.
        Assert.Same(button.noRewardSprite, button.image.sprite);
        session.Run(Improve);
        Assert.True(missions.PendingReward);
        Assert.Same(button.rewardAvailableSprite, button.image.sprite);
        // While a reward waits, the menu shows the reward container in place of the mission text.
        Assert.True(menu.rewardContainer.activeSelf);
        Assert.False(menu.missionContainer.activeSelf);

        Gui.Views.TopBar.MissionsButton.Click();
        Assert.True(menu.Visible);
        session.Run("click Canvas/MissionsMenu/claimRewardButton");
        // Claiming raises the hard currency from 0 to 10, shows the gift view, closes the menu and
        // moves to mission 1.
        Assert.Equal(10, SaveManager.Current.HardCurrency);
        Assert.True(Gui.Views.HardCurrencyGifted.Visible);
        Assert.False(menu.Visible);
        Assert.Equal(1, SaveManager.Current.MissionData.currentMission);
        Assert.Equal("Get 1 new dinosaurs", menu.missionContent.ActualText);

        // A time reward opens the timewarp with its half hour of production.
        BuyDinos(session, 1);
        Assert.True(missions.PendingReward);
        Gui.Views.TopBar.MissionsButton.Click();
        // Berries are read before the claim because the timewarp adds its production at once.
        var berries = Game.Instance.Incremental.GetAmount(IncrementalCurrency.Berries).Amount;
        session.Run("click Canvas/MissionsMenu/claimRewardButton");
        Assert.True(Gui.Views.Timewarp.Visible);
        Assert.Equal("30 minutes", Gui.Views.Timewarp.Time.Placeholders.First(p => p.Key == "Time").Text);
        Assert.True(Game.Instance.Incremental.GetAmount(IncrementalCurrency.Berries).Amount > berries);
        session.Run("click Canvas/Timewarp/OkButton");

        // A soft currency reward gives its taps.
        for (int i = 0; i < 20; i++)
            session.Run("tap WorldEarth/SiteWorkplace1");
        Assert.True(missions.PendingReward);
        Assert.Equal("100 taps", menu.rewardContent.ActualText);
        Gui.Views.TopBar.MissionsButton.Click();
        NoPayout();
        var taps = Game.Instance.Incremental.GetAmount(IncrementalCurrency.Taps).Amount;
        session.Run("click Canvas/MissionsMenu/claimRewardButton");
        // The gain must be 100 taps, or at most one more.
        Assert.InRange((Game.Instance.Incremental.GetAmount(IncrementalCurrency.Taps).Amount - taps).Value, 100, 101);
        Assert.Equal(3, SaveManager.Current.MissionData.currentMission);

        // The last mission (an offline offer taken) is claimed, then the missions end quietly.
        SaveManager.Current.MissionData.currentMission = missions.missions.list.Length - 1;
        session.Run("pause");
        // Moving the last update ten minutes back between pause and resume makes the resume see
        // ten minutes away, and the offline offer appears.
        SaveManager.Current.LastIncrementalUpdate -= TimeSpan.FromMinutes(10);
        session.Run("resume");
        session.Run("click Canvas/OfflineOffer/YesButton");
        session.Run("wait 1");
        Assert.True(missions.PendingReward);
        Gui.Views.TopBar.MissionsButton.Click();
        session.Run("click Canvas/MissionsMenu/claimRewardButton");
        // The last reward adds another 10 diamonds, 10 + 10 = 20, and the top bar button is then
        // hidden.
        Assert.Equal(20, SaveManager.Current.HardCurrency);
        Assert.False(missions.HasMissions());
        Assert.False(button.gameObject.activeSelf);
        session.Run("wait 6");
        session.Restart();
        // After the restart the missions stay ended and the game still reaches Ready.
        Assert.False(MissionsManager.Inst.HasMissions());
        Assert.True(Game.Instance.Ready);
    }

    [Fact]
    public void AnAchievementIsReportedOnceWhenSignedInAndKeptInTheSave()
    {
        var session = new GameSession();
        // Reports are expected only while signed in, so the flag is set before the build.
        Social.SignedIn = true;
        var reports = Log(_ =>
        {
            session.BuildBerryBush(1000);
            // The same event again reports nothing.
            AchievementManager.Instance.NotifyBuild(BuildingTypes.ByName("Workplace1"));
        }).Where(l => l.StartsWith("Social: ReportProgress")).ToList();

        // Assert.Single shows that the repeated NotifyBuild added no second report.
        Assert.Equal("Social: ReportProgress ACHIEVEMENT_ID_BUILD_WORKPLACE_1 100", Assert.Single(reports));
        Assert.True(SaveManager.Current.HasAchieved(AchievementType.BuildWorkplace1));
        Assert.Equal(1, AchievementManager.Instance.AchievedCount);

        session.Run("wait 6");
        Social.SignedIn = false;
        // Signed out and reloaded, the save supplies the achievement without reporting it again.
        reports = Log(_ => session.Restart()).Where(l => l.StartsWith("Social: ReportProgress")).ToList();
        Assert.Empty(reports);
        Assert.Equal(1, AchievementManager.Instance.AchievedCount);
    }

    [Fact]
    public void PauseSchedulesTheForecastNotificationsAndResumeCancelsThem()
    {
        var session = new GameSession();
        session.BuildBerryBush(1000);
        // The ad boost is started so that its end notification is among those scheduled.
        session.Run("click Canvas/MainMenu/AdBoost/Button");
        session.Run("click Canvas/AdBoost/AdButton");
        // The balances are copied before pausing so the comparison below can show that the
        // forecast left them as they were.
        var amounts = Game.Instance.Incremental.Amounts.Select(a => a.Amount).ToArray();

        var log = Log(_ => session.Run("pause"));

        // Ordering by key lines the notifications up with the slots: the ad boost end, Workplace2
        // at a day and the dinosaur at seven days, each within two seconds before its slot, and
        // each is also written to the log.
        var scheduled = EtceteraAndroid.scheduledNotifications.OrderBy(n => n.Key).Select(n => n.Value).ToList();
        Assert.Equal(new[] { ScriptLocalization.NotificationAdBoostEnd, BuildingTypes.ByName("Workplace2").Notification, ScriptLocalization.NotificationDinosaur },
            scheduled.Select(n => n.subtitle));
        var slots = new[] { GameVars.AdBoostTimeSpan, TimeSpan.FromDays(1), TimeSpan.FromDays(7) };
        for (int i = 0; i < slots.Length; i++)
        {
            Assert.InRange(scheduled[i].secondsFromNow, slots[i].TotalSeconds - 2, slots[i].TotalSeconds);
            Assert.Contains(log, l => l.EndsWith("] " + scheduled[i].subtitle));
        }
        // The forecast ran on a copy: the game's own balances did not move.
        Assert.Equal(amounts, Game.Instance.Incremental.Amounts.Select(a => a.Amount).ToArray());

        session.Run("resume");
        Assert.Empty(EtceteraAndroid.scheduledNotifications);

        // Past the tutorial the tech list looks at every tech; with the goods for each tech of the
        // age, the next age is forecast.
        SaveManager.Current.StartTutorialComplete = true;
        Game.Instance.SaveIncremental();
        session.Restart();
        // Exactly each tech's price in its own currency is added for Fire and Cloth.
        foreach (var tech in new[] { "Fire", "Cloth" })
            Game.Instance.Incremental.IncrementAmount(Game.Instance.Incremental.GetPrice(Techs.ByName(tech).IncrementalUpgrade));
        session.Run("pause");
        Assert.Contains(EtceteraAndroid.scheduledNotifications.Values, n => n.subtitle == Ages.ByName("Ancient").Notification);
    }

    [Fact]
    public void RateUsShowsWhenDueAfterLoadAndLaterNeverAndYesAnswerIt()
    {
        var session = new GameSession();
        // The prompt is tested with three dinos bought, as checked next.
        BuyDinos(session, 3);
        Assert.Equal(3, Game.Instance.Incremental.DinosTotal);
        Due(session);
        Assert.True(Gui.Views.RateUs.Visible);

        session.Run("click Canvas/RateUs/LaterButton");
        session.Run("wait 1");
        Assert.False(Gui.Views.RateUs.Visible);
        // Later sets the next prompt about GameVars.TimeBetweenRateUs ahead, with a minute allowed
        // for time passing during the run.
        Assert.InRange(SaveManager.Current.NextRateUsTime - DateTime.Now, GameVars.TimeBetweenRateUs - TimeSpan.FromMinutes(1), GameVars.TimeBetweenRateUs);
        // The save is written explicitly so the restart reads the new time, which is not yet due.
        SaveManager.Save();
        session.Restart();
        Assert.False(Gui.Views.RateUs.Visible);

        Due(session);
        session.Run("click Canvas/RateUs/NeverButton");
        Assert.True(SaveManager.Current.RateUsDisabled);
        // Once disabled, the prompt stays hidden even when due.
        Due(session);
        Assert.False(Gui.Views.RateUs.Visible);

        // A save that was never answered: "yes" opens the store page and disables the prompt.
        SaveManager.Current.RateUsDisabled = false;
        Due(session);
        var log = Log(_ => session.Run("click Canvas/RateUs/YesButton"));
        Assert.Contains("OpenURL market://details?id=com.example.game", log);
        Assert.True(SaveManager.Current.RateUsDisabled);
        // The panel goes out and thanks the player.
        session.Run("wait 1");
        Assert.True(Gui.Views.OfflineReward.Visible);
        Assert.False(Gui.Views.RateUs.Visible);
        Due(session);
        Assert.False(Gui.Views.RateUs.Visible);
    }
}
