/*
 * Tests settings, secret developer settings, the simulator, the event recorder and the tutorials
 * through GameSession commands, plus direct changes to SaveManager.Current and Game.Instance. The
 * static properties read the tutorial panel and its step, the taps balance, and the first
 * building's stats card. Volume reads a mixer parameter. Restarts reload from the save, so the
 * checks after a restart show what persisted. Run returns the screen changes as text, with "+"
 * marking what appeared and "-" what went away.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using static GameSession;

public class SettingsTutorialJobsTests
{
    static StartTutorialPanel Tutorial => Gui.Views.StartTutorial;
    static int Step => Tutorial.tutorial.CurrentStep;
    static BigNum Taps => Game.Instance.Incremental.GetAmount(IncrementalCurrency.Taps).Amount;
    static BuildingHUDStats Card => Gui.Views.BuildingStats.GetBuildingHud(Game.Instance.Incremental.Buildings[0]);

    /// <summary>
    /// NaN rather than zero when GetFloat finds no such parameter, so a missing parameter fails the
    /// equality checks.
    /// </summary>
    static float Volume(string name) => Game.Instance.AudioMixer.GetFloat(name, out var value) ? value : float.NaN;

    /// <summary>
    /// Sixteen clicks on the hidden button open the secret settings; fifteen are not enough.
    /// </summary>
    static void OpenSecretSettings(GameSession session)
    {
        session.Run("click Canvas/MainMenu/Settings/Button");
        for (int i = 0; i < 16; i++)
            session.Run("click Canvas/Settings/HiddenButton");
        Assert.True(Gui.Views.SecretSettings.Visible);
    }

    [Fact]
    public void SettingsTogglesSetTheMixerAndAreSavedAndTheServiceButtonsCallThrough()
    {
        var session = new GameSession();
        // Android shows the Google Play controls, not restore purchases.
        var shown = session.Run("click Canvas/MainMenu/Settings/Button");
        Assert.Contains("+ Canvas/Settings/GooglePlayContainer/GooglePlay [button]", shown);
        Assert.Contains("+ Canvas/Settings/GooglePlayContainer/GooglePlayText \"Sign in\"", shown);
        Assert.DoesNotContain("RestorePurchases", shown);
        Assert.Equal("no object at Canvas/Settings/RestorePurchases", session.Run("click Canvas/Settings/RestorePurchases"));
        session.Run("click Canvas/Settings/Music");
        session.Run("click Canvas/Settings/SFX");
        // Each toggle switched off sets its mixer volume to −80.
        Assert.Equal(-80, Volume("musicVolume"));
        Assert.Equal(-80, Volume("sfxVolume"));

        // Never signed in: both end with the label on "Sign in".
        var label = Gui.Views.Settings.GooglePlayText;
        foreach (var button in new[] { "GooglePlayContainer/GooglePlay", "Achievements" })
        {
            // The label is cleared before each click, so the text checked afterwards was written
            // by that click.
            label.text = "";
            session.Run("click Canvas/Settings/" + button);
            Assert.Equal(I2.Loc.ScriptLocalization.Login, label.text);
        }

        for (int i = 0; i < 15; i++)
            session.Run("click Canvas/Settings/HiddenButton");
        Assert.False(Gui.Views.SecretSettings.Visible);
        session.Run("click Canvas/Settings/HiddenButton");
        Assert.True(Gui.Views.SecretSettings.Visible);

        session.Run("wait 6");
        session.Restart();
        Assert.False(SaveManager.Current.Music || SaveManager.Current.SFX);
        // Both volumes are still −80 after the reload: −80 + −80 = −160.
        Assert.Equal(-160, Volume("musicVolume") + Volume("sfxVolume"));
    }

    [Fact]
    public void SecretGiftIsDueUploadLogsTheErrorAndResetKeepsOnlyThePlayTime()
    {
        var session = new GameSession();
        for (int i = 0; i < 3; i++)
            session.Run("tap WorldEarth");
        // Set to 5 so the reset can be seen to clear it.
        SaveManager.Current.HardCurrency = 5;
        OpenSecretSettings(session);
        session.Run("click Canvas/SecretSettings/GetGiftButton");
        Assert.True(GiftManager.HasGiftAvailable);
        // Still due after a restart: the shop offers it.
        session.Restart();
        // The due gift is kept in the save as NextGiftTime set to DateTime.MinValue.
        Assert.Equal(DateTime.MinValue, SaveManager.Current.NextGiftTime);
        session.Run("click Canvas/MainMenu/Shop/Button");
        Assert.True(Gui.Views.Shop.GiftSection.activeSelf);
        session.Run("back");
        OpenSecretSettings(session);

        // No save server here: the error is logged.
        var log = Log(log =>
        {
            session.Run("click Canvas/SecretSettings/UploadSaveGame");
            // The loop runs up to 200 polls, with 50 ms of real time between game waits of 0.1 s,
            // until the error appears: at most about 10 s of real time.
            for (int i = 0; i < 200 && !log.Any(l => l.Contains("savegames.example")); i++, Thread.Sleep(50))
                session.Run("wait 0.1");
        });
        Assert.Contains(log, l => l.Contains("savegames.example"));

        var playTime = SaveManager.Current.PlayTime;
        session.Run("click Canvas/SecretSettings/ResetButton");
        session.Restart();
        // After the reset, the play time is kept, up to one more than before.
        Assert.InRange(SaveManager.Current.PlayTime, playTime, playTime + 1);
        Assert.Equal(0, SaveManager.Current.HardCurrency);
        Assert.Equal((BigNum)0d, Taps);
    }

    // The secret button's 30-day run takes hours here: a short run, the portal needing an unbuilt building.
    [Fact]
    public void SimulatorBuysUpgradesAndSavesTheSimulatedState()
    {
        var session = new GameSession();
        // Eight times speed for three minutes of simulation; the restart shows its state was
        // saved, with Workplace6 built and Fire unlocked.
        IncrementalSimulator.Simulate(new IncrementalSimulator.Settings { Multiplier = 8, Duration = TimeSpan.FromMinutes(3), resetValues = new double[0] });
        session.Restart();
        Assert.True(SaveManager.Current.StartTutorialComplete);
        Assert.Contains(Game.Instance.Incremental.Buildings, b => b.BuildingTypeName == "Workplace6");
        Assert.True(Game.Instance.Incremental.IsTechUnlocked("Fire"));

        // A reset after 0.1 hours ends the first pass there, before its first 10 minute session.
        foreach (var report in Directory.GetFiles(session.DataDir, "*.csv"))
            File.Delete(report);
        IncrementalSimulator.Simulate(new IncrementalSimulator.Settings { Multiplier = 8, Duration = TimeSpan.FromMinutes(6), useResetTime = true, resetHours = new[] { 0.1 } });
        var rows = File.ReadAllLines(Directory.GetFiles(session.DataDir, "*.csv").Single()).Skip(1);
        // Skip(1) drops the header; each row's first column must fall between 0 and the 0.1 hour
        // reset.
        Assert.All(rows, row => Assert.InRange(double.Parse(row.Split(',')[0]), 0, 0.1));
    }

    [Fact]
    public void SecretLoadBackupRestoresTheSaveBeforeTheLast()
    {
        var session = new GameSession();
        for (int i = 0; i < 3; i++)
            session.Run("tap WorldEarth");
        // Waiting, then restarting, saves the three taps.
        session.Run("wait 6");
        session.Restart();
        // The backup holds the three taps saved before the last save.
        for (int i = 0; i < 2; i++)
            session.Run("tap WorldEarth");
        OpenSecretSettings(session);
        Assert.True(Gui.Views.SecretSettings.LoadBackup.interactable);
        session.Run("click Canvas/SecretSettings/LoadBackup");
        session.Restart();
        // The two later taps are lost: 3 taps, not 5.
        Assert.Equal((BigNum)3d, Taps);
    }

    [Fact]
    public void EventRecorderWritesPurchasesLevelUpsAndPrestigeAndReadsThemBack()
    {
        var session = new GameSession();
        var incremental = Game.Instance.Incremental;
        session.BuildBerryBush(100000);
        // Holding the improve button for 6 seconds repeats improvements before the level up.
        session.Run("hold Canvas/BuildingStats/StatsTemplate(Clone)/ImproveButton 6");
        session.Run("click Canvas/BuildingStats/StatsTemplate(Clone)/LevelUpButton");
        session.Run("click Canvas/BuildingLevelUp/OkButton");

        // Income that would double: the asteroid resets the run.
        foreach (var name in new[] { "Workplace8", "Workplace9" })
            incremental.Unlock(new IncrementalUpgrade { Type = IncrementalUpgradeType.Building, Name = name });
        SaveManager.Current.StartTutorialComplete = true;
        session.Run("wait 1");
        session.Run("click Canvas/TopBar/Asteroid/AsteroidButton");
        session.Run("click Canvas/AsteroidPrompt/YesButton");
        // After the reset has played out, no buildings remain.
        session.Run("wait 7");
        Assert.Empty(incremental.Buildings);

        var file = Path.Combine(session.DataDir, "events", "events.csv");
        incremental.SaveRecording(file);
        var rows = File.ReadAllLines(file);
        // Each of the last 26 rows loses its first field: 24 improvements of kind 0, then a level
        // up of kind 1, then the reset of kind 2.
        var last = rows.TakeLast(26).Select(r => r.Substring(r.IndexOf(';') + 1)).ToArray();
        // The reset records the multiplier of the points it gave.
        Assert.Equal("2;Reset;;0;" + (float)incremental.PrestigeMultiplier.Value, last[25]);
        Assert.Equal("1;Workplace1;;0;0", last[24]);
        Assert.All(last.Take(24), r => Assert.StartsWith("0;Workplace1;Workplace1;1;", r));

        // Read back, they are written the same again.
        EventRecorder.Deserialize(file);
        incremental.SaveRecording(file + "2");
        Assert.Equal(rows, File.ReadAllLines(file + "2"));
    }

    [Fact]
    public void StartTutorialStepsAdvanceWithThePlayerResumeAfterARestartAndComplete()
    {
        var session = new GameSession();
        session.Run("tap WorldEarth");
        // One tap moves the tutorial to step 3.
        Assert.Equal(3, Step);
        Assert.Equal("Tap the world again!", Tutorial.TapTheWorldText.Text);
        session.Run("tap WorldEarth");
        session.Run("wait 0.1");
        Assert.Equal(5, Step);
        // The saved step, 4, trails the shown step, 5, yet the restart below resumes at 5.
        Assert.Equal(4, SaveManager.Current.StartTutorialStep);

        // A restart resumes after the last wait passed.
        session.Run("wait 6");
        session.Restart();
        Assert.Equal(5, Step);
        Assert.Equal("Keep tapping!", Tutorial.TapTheWorldText.Text);
        for (int i = 0; i < 8; i++)
            session.Run("tap WorldEarth");
        session.Run("wait 0.1");
        // Eight more taps and a short wait reach step 7; buying the first dino reaches step 10.
        Assert.Equal(7, Step);
        session.Run("click Canvas/BuildingStats/DinoUnlockButton/Button");
        session.Run("click Canvas/DinoList/BuyButton");
        session.Run("click Canvas/DinoUnlock/OkButton");
        session.Run("wait 0.1");
        Assert.Equal(10, Step);
        Assert.True(Tutorial.BuyFarm.gameObject.activeSelf);
        // 25 taps are Workplace1's price, so the farm can be built.
        Game.Instance.Incremental.IncrementAmount(new IncrementalAmount(IncrementalCurrency.Taps, 25));
        session.Run("wait 1");
        session.Run("click WorldEarth/SiteWorkplace1/BuildHud/BuildButton");
        Assert.False(Tutorial.BuyFarm.gameObject.activeSelf);
        // The camera frames the new farm; once its card is back, the tap hint asks for one improvement.
        Assert.Equal(100, Game.Instance.WorldCamera.Distance);
        session.Run("click Canvas/BuildingCreate/CloseButton");
        session.Run("wait 0.1");
        Assert.True(Card.TapTutorial.activeSelf);
        Assert.False(Tutorial.tutorial.Done);
        Game.Instance.Incremental.IncrementAmount(new IncrementalAmount(IncrementalCurrency.Taps, 25));
        session.Run("wait 1");
        session.Run("click Canvas/BuildingStats/StatsTemplate(Clone)/ImproveButton");
        session.Run("wait 1");
        Assert.False(Card.TapTutorial.activeSelf);
        // One improvement finishes the tutorial, and after a restart the flag is still saved.
        Assert.True(Tutorial.tutorial.Done);
        Assert.False(Tutorial.Visible);
        session.Restart();
        Assert.True(SaveManager.Current.StartTutorialComplete);
    }

    [Fact]
    public void HoldAndVisitShopHintsShowOnceAndAreSavedAsDone()
    {
        var session = new GameSession();
        SaveManager.Current.StartTutorialComplete = true;
        session.BuildBerryBush(100000);
        // The hold hint appears with the new card and goes away during a 3 second hold.
        Assert.Contains("Canvas/BuildingStats/StatsTemplate(Clone)/HoldTutorial [hint]", session.Run("screen"));
        Assert.Contains("- Canvas/BuildingStats/StatsTemplate(Clone)/HoldTutorial [hint]", session.Run("hold Canvas/BuildingStats/StatsTemplate(Clone)/ImproveButton 3"));


        // A gift due now makes the shop hint appear after a short wait; it goes away after the
        // shop is visited.
        SaveManager.Current.NextGiftTime = DateTime.Now;
        Assert.Contains("+ Canvas/MainMenu/VisitShopForGiftTutorial [hint]", session.Run("wait 1"));
        session.Run("click Canvas/MainMenu/Shop/Button");
        session.Run("click Canvas/MainMenu/Shop/Button");
        Assert.Contains("- Canvas/MainMenu/VisitShopForGiftTutorial [hint]", session.Run("wait 1"));

        session.Run("wait 6");
        session.Restart();
        // Both flags survive the restart, and neither hint comes back.
        Assert.True(SaveManager.Current.HoldTutorialComplete && SaveManager.Current.VisitShopForGiftTutorialComplete);
        session.Run("wait 1");
        Assert.False(Card.HoldTutorial.activeSelf);
        Assert.False(Gui.Views.MainMenu.VisitShopForGiftTutorial.activeSelf);
    }

    [Fact]
    public void NewTechAndCameraHintsShowOnceAndAreSavedAsDone()
    {
        var session = new GameSession();
        SaveManager.Current.StartTutorialComplete = true;
        // With Rex already owned, the next dino bought is the second.
        Game.Instance.Incremental.Unlock(Dinos.ByName("Rex").IncrementalUpgrade);
        Game.Instance.SaveIncremental();
        session.Restart();
        Game.Instance.Incremental.IncrementAmount(new IncrementalAmount(IncrementalCurrency.Taps, 100000));
        // Fire's price is added in its own currency, so a tap on the world shows the new tech
        // hint.
        Game.Instance.Incremental.IncrementAmount(Game.Instance.Incremental.GetPrice(Techs.ByName("Fire").IncrementalUpgrade));
        Assert.Contains("+ Canvas/TechList/AgeTemplate(Clone)/NewTechTutorial [hint]", session.Run("tap WorldEarth"));
        session.Run("click Canvas/TechList/AgeTemplate(Clone)/Toggle");
        Assert.Contains("- Canvas/TechList/AgeTemplate(Clone)/NewTechTutorial [hint]", session.Run("click Canvas/TechList/AgeTemplate(Clone)/List/ItemTemplate(Clone)/Button"));
        Assert.True(SaveManager.Current.NewTechTutorialComplete);

        // The second dino's announcement points at the camera, until the camera is opened.
        const string hint = "Canvas/TopBar/CameraTutorial [hint]";
        session.Run("click Canvas/TopBar/DinoButton/Button");
        // The camera hint appears when the announcement is confirmed, not when the dino is bought.
        Assert.DoesNotContain(hint, session.Run("click Canvas/DinoList/BuyButton"));
        Assert.Contains("+ " + hint, session.Run("click Canvas/DinoUnlock/OkButton"));
        session.Run("click Canvas/TopBar/CameraButton");
        Assert.Contains("- " + hint, session.Run("click Canvas/DinoCamera/CloseButton"));

        session.Run("wait 6");
        session.Restart();
        Assert.True(SaveManager.Current.NewTechTutorialComplete && SaveManager.Current.CameraTutorialComplete);
        Assert.False(Gui.Views.TopBar.CameraTutorial.activeSelf);
        // After the reload the tech item's hint stays hidden.
        Assert.False(GameHost.Find("Canvas/TechList/AgeTemplate(Clone)").GetComponent<TechAgeItem>().NewTechTutorial.activeSelf);
    }
}
