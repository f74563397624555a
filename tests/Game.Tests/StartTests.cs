/*
 * Checks that a new game opens the HUD and the start tutorial, writes save.dat, and restores the
 * tap count after a restart once an autosave has run.
 */
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameShowsTheHudAndLoadsItsSaveWhenStartedAgain()
    {
        var session = new GameSession();

        Assert.True(Gui.Views.TopBar.Visible);
        Assert.True(Gui.Views.MainMenu.Visible);
        Assert.True(Gui.Views.BuildingStats.Visible);
        // A new game starts the tutorial, which takes the tech list off the screen.
        Assert.True(Gui.Views.StartTutorial.Visible);
        Assert.False(Gui.Views.TechList.Visible);
        // The save file exists right after start, in the session's own data directory.
        Assert.True(File.Exists(Path.Combine(session.DataDir, "save.dat")));

        Assert.Contains("+ Canvas/TopBar/TapsText {Amount=1}", session.Run("tap WorldEarth"));
        // Past the 5 s between autosaves.
        session.Run("wait 6");
        var taps = Game.Instance.Incremental.GetAmount(IncrementalCurrency.Taps).Amount;
        Assert.Equal((BigNum)1d, taps);

        // Restart starts the game again from the same data directory.
        session.Restart();

        Assert.Equal(taps, Game.Instance.Incremental.GetAmount(IncrementalCurrency.Taps).Amount);
        Assert.True(Gui.Views.StartTutorial.Visible);
    }
}
