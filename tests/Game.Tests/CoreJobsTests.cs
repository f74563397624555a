/*
 * Starts the game through GameSession in set-up states and checks the core loop: taps and their
 * multiplier, idle payouts with the five-second save, a failing save, credit for time away with
 * the offline offer, camera drag, wheel and pinch, the back button, and where saved dinos spawn.
 * Setups go through Restarted, which saves the changed state and starts again, so each test meets
 * its state as a loaded save. Assertions compare the screen changes a command returns with
 * balances and view state read back from the game.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameSession;

public class CoreJobsTests
{
    /// <summary>
    /// Unlocks a bare upgrade holding only its type and name, with no price paid.
    /// </summary>
    static void Own(IncrementalUpgradeType type, string name)
    {
        Incremental.Unlock(new IncrementalUpgrade { Type = type, Name = name });
    }

    // Past the start tutorial, with the berry bush.
    static void OwnBush()
    {
        Own(IncrementalUpgradeType.Building, "Workplace1");
        SaveManager.Current.StartTutorialComplete = true;
    }

    static GameSession Owning(params string[] dinos)
    {
        // The bush and the named dinos are in the save that the restart loads.
        return Restarted(() =>
        {
            OwnBush();
            foreach (var dino in dinos)
                Own(IncrementalUpgradeType.Dino, dino);
        });
    }

    // The bush's next payout is a period away.
    static void BushTimerAtZero()
    {
        Incremental.Buildings[0].SecondsSinceLastGeneration = 0;
    }

    [Fact]
    public void TapOnThePlanetEarnsTheTapsMultiplierAndTheTopBarCountsIt()
    {
        // Trike doubles taps.
        var session = Owning("Trike");
        var taps = Amount(IncrementalCurrency.Taps);

        // One tap earns two, and the top bar's text shows the new total in the same command's
        // changes.
        Assert.Contains("+ Canvas/TopBar/TapsText {Amount=" + (taps + 2) + "}", session.Run("tap WorldEarth"));
        Assert.Equal(taps + 2, Amount(IncrementalCurrency.Taps));
        // The taps of the last second, at their multiplier.
        session.Run("wait 1.1");
        Assert.Equal(GuiHelper.FormatGenerationNoCurrency(new IncrementalAmount(IncrementalCurrency.Taps, 2), 1d), Gui.Views.TopBar.TapsPerSecondText.text);
    }

    [Fact]
    public void IdleIncomeIsPaidEachPeriodShownOnTheTopBarAndSavedEveryFiveSeconds()
    {
        // Rex: two auto taps a second.
        var session = Owning("Rex");
        // The save as it stands after the restart, the base for telling when the next save lands.
        var file = Path.Combine(session.DataDir, "save.dat");
        var saved = File.ReadAllBytes(file);
        BushTimerAtZero();
        BigNum taps = Amount(IncrementalCurrency.Taps), berries = Amount(IncrementalCurrency.Berries);

        // From a zeroed timer, three seconds give three seconds of auto taps and one payout of the
        // bush.
        var changes = session.Run("wait 3");

        Assert.Equal(taps + Incremental.AutoTapsPerSecond * 3, Amount(IncrementalCurrency.Taps));
        Assert.Equal(berries + Incremental.Buildings[0].GenerationPerPeriod(Incremental).Amount, Amount(IncrementalCurrency.Berries));
        Assert.Contains("+ Canvas/TopBar/TapsText {Amount=" + Amount(IncrementalCurrency.Taps) + "}", changes);
        Assert.Equal(GuiHelper.FormatGenerationNoCurrency(new IncrementalAmount(IncrementalCurrency.Taps, Incremental.AutoTapsPerSecond), 1d), Gui.Views.TopBar.TapsPerSecondText.text);
        // Three seconds in, the file is unchanged; 2.5 seconds more, past the five-second mark,
        // and the save has been rewritten.
        Assert.Equal(saved, File.ReadAllBytes(file));
        session.Run("wait 2.5");
        Assert.NotEqual(saved, File.ReadAllBytes(file));
    }

    [Fact]
    public void AFailingSaveShowsTheWarningOnlyOnce()
    {
        var session = new GameSession();
        var file = Path.Combine(session.DataDir, "save.dat");
        // A folder where the save file belongs makes each write fail.
        File.Delete(file);
        Directory.CreateDirectory(file);
        int errors = 0;
        Action onError = () => errors++;
        SaveManager.OnSaveError += onError;
        // Six seconds reach the first autosave, whose failure shows the warning.
        Assert.Contains("+ Canvas/Warning/Text \"" + I2.Loc.ScriptLocalization.SaveErrorMessage + "\"", session.Run("wait 6"));
        session.Run("click Canvas/Warning/OkButton");
        session.Run("wait 6");
        SaveManager.OnSaveError -= onError;
        // Both autosaves failed, but after OK the second one did not bring the warning back.
        Assert.Equal(2, errors);
        Assert.False(Gui.Views.Warning.Visible);

        // A file in the data folder's place: the game still starts, and warns once.
        session = new GameSession(Path.GetTempFileName());
        Assert.Contains("Canvas/Warning/Text \"" + I2.Loc.ScriptLocalization.SaveErrorMessage + "\"", session.Run("screen"));
        session.Run("click Canvas/Warning/OkButton");
        Assert.DoesNotContain("Canvas/Warning", session.Run("wait 6"));
    }

    [Fact]
    public void TimeAwayIsCreditedAndTheOfflineOfferDoublesItOnlyAfterTheVideo()
    {
        // Saved an hour ago: the start credits the hour and offers to double it.
        var session = Restarted(() =>
        {
            OwnBush();
            BushTimerAtZero();
            SaveManager.Current.LastIncrementalUpdate -= TimeSpan.FromHours(1);
        });
        var period = Incremental.Buildings[0].GenerationPerPeriod(Incremental).Amount;
        var gain = Amount(IncrementalCurrency.Berries);
        // An hour is 1800 payouts, one every two seconds, as the 15 for half a minute below also
        // gives; the check is at least, since the start's own frames may add more.
        Assert.True(gain >= period * 1800);
        Assert.True(Gui.Views.OfflineOffer.Visible);
        Assert.Equal("60 minutes", Gui.Views.OfflineOffer.Time.Placeholders.First(p => p.Key == "Time").Text);
        // The offer's amount is the gain already credited, not a new sum.
        Assert.Equal(gain, GameHost.Find("Canvas/OfflineOffer/Amount(Clone)").GetComponent<TextSource>().Placeholders.First(p => p.Key == "Amount").BigNum);
        // Declining keeps the gain once.
        BushTimerAtZero();
        session.Run("click Canvas/OfflineOffer/NoButton");
        Assert.Equal(gain, Amount(IncrementalCurrency.Berries));

        // Half a minute away: credited, no offer.
        session.Run("pause");
        BushTimerAtZero();
        // The save's time is set back between pause and resume, so resuming credits the gap as
        // time away.
        SaveManager.Current.LastIncrementalUpdate -= TimeSpan.FromSeconds(30);
        var berries = Amount(IncrementalCurrency.Berries);
        session.Run("resume");
        // 30 seconds at one payout per two seconds make 15 payouts.
        Assert.Equal(berries + period * 15, Amount(IncrementalCurrency.Berries));
        Assert.False(Gui.Views.OfflineOffer.Visible);

        // An hour away: accepting plays the video, which adds the gain again.
        session.Run("pause");
        BushTimerAtZero();
        SaveManager.Current.LastIncrementalUpdate -= TimeSpan.FromHours(1);
        berries = Amount(IncrementalCurrency.Berries);
        // With an hour away the offer shows again, and the hour is already credited.
        Assert.Contains("+ Canvas/OfflineOffer/YesButton [button]", session.Run("resume"));
        Assert.Equal(berries + period * 1800, Amount(IncrementalCurrency.Berries));
        BushTimerAtZero();
        session.Run("click Canvas/OfflineOffer/YesButton");
        Assert.True(Gui.Views.OfflineReward.Visible);
        // The video doubles the hour: 1800 payouts credited plus 1800 more.
        Assert.Equal(berries + period * 3600, Amount(IncrementalCurrency.Berries));
    }

    [Fact]
    public void DragTurnsTheCameraAndGlidesWhileScrollAndPinchZoomIt()
    {
        var session = Owning();
        var camera = Game.Instance.WorldCamera;
        var start = camera.Scroll.Offset;

        // A level drag of 200 px to the right, from x 500 to 700.
        var shown = session.Run("drag 500 900 700 900");
        // The yaw follows the finger and glides on; a level drag keeps the pitch.
        var dragged = camera.Scroll.Offset;
        // At least 200 × DragSpeed.x, since the glide may already add to it.
        Assert.True(dragged.x >= start.x + 200 * camera.DragSpeed.x);
        Assert.Contains("+ WorldCamera {Yaw=" + Mathf.RoundToInt(dragged.x) + ", Pitch=25, Distance=124}", shown);
        shown = session.Run("wait 3");
        var glided = camera.Scroll.Offset;
        Assert.True(glided.x > dragged.x);
        Assert.Equal(start.y, glided.y);
        Assert.Contains("+ WorldCamera {Yaw=" + Mathf.RoundToInt(glided.x) + ", Pitch=25, Distance=124}", shown);

        // 124 + 10 × WheelSpeed.y must reach 114, so each wheel step brings the camera one unit
        // closer.
        Assert.Contains("Distance=114}", session.Run("scroll 10"));
        Assert.Equal(124 + 10 * camera.WheelSpeed.y, camera.Distance);
        // The field of view follows the distance, between FarFov and CloseFov.
        Assert.Equal(Mathf.Lerp(camera.FarFov, camera.CloseFov, 1 - camera.DistanceAlpha), camera.Camera.fieldOfView);

        // Two fingers spread 100 px: the view does not turn. Closing them 300 px stops at the farthest zoom.
        session.Run("pinch 100");
        Assert.Equal(114 + 100 * camera.PinchSpeed, camera.Distance);
        Assert.Contains("Distance=140}", session.Run("pinch -300"));
        Assert.Equal(camera.MaxDistance, camera.Distance);
        session.Run("wait 1");
        // A second later the yaw is still where the glide left it, to one decimal, so the pinches
        // did not turn the view.
        Assert.Equal(glided.x, camera.Scroll.Offset.x, 1);
    }

    [Fact]
    public void BackClosesTheTopPanelFirstAndWithNoneAsksToExit()
    {
        var session = Owning();
        session.Run("click Canvas/MainMenu/Shop/Button");
        session.Run("click Canvas/Shop/MoreHardCurrency");

        // The diamond store is popped and the shop under it comes back, then the shop closes.
        session.Run("back");
        Assert.False(Gui.Views.HardCurrencyStore.Visible);
        Assert.True(Gui.Views.Shop.Visible);
        session.Run("back");
        Assert.False(Gui.Views.Shop.Visible);

        Assert.Contains("+ Canvas/ConfirmExit/YesButton [button]", session.Run("back"));
        // A second back while the exit prompt is up changes nothing on screen.
        Assert.Equal("", session.Run("back"));
        session.Run("click Canvas/ConfirmExit/NoButton");
        Assert.False(Gui.Views.ConfirmExit.Visible);
        Assert.False(HostLoop.QuitRequested);

        session.Run("back");
        session.Run("click Canvas/ConfirmExit/YesButton");
        Assert.True(HostLoop.QuitRequested);
    }

    [Fact]
    public void AtTheStartEachSavedDinoIsSpawnedInItsWorldTheFirstOnItsMark()
    {
        Restarted(() =>
        {
            Own(IncrementalUpgradeType.Dino, "Rex");
            Own(IncrementalUpgradeType.Dino, "Trike");
            Incremental.DinoStates[1].World = "Moon";
        });

        // Worlds reads the game's private list, which includes the inactive Moon.
        var worlds = Worlds();
        // A dino saved with no world goes to the first one, which its state then names.
        var rex = Assert.Single(worlds[0].Dinos);
        Assert.Equal("Rex", rex.Dino.Name);
        Assert.Equal("Earth", Incremental.DinoStates[0].World);
        Assert.True(Vector3.Distance(worlds[0].FirstDinoPosition.position, rex.transform.position) < 0.1f);
        Assert.Equal("Trike", Assert.Single(worlds.Single(w => w.World.Name == "Moon").Dinos).Dino.Name);
    }
}
