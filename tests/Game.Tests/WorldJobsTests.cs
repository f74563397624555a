/*
 * Drives a scripted GameSession with text commands ("screen", "click", "tap", "wait", restarts)
 * and asserts on the returned screen listing or its "+"/"-" change lines. ModernAge builds a game
 * with early techs and every dino unlocked, then adds dollars; Unlock records upgrades in
 * Incremental; Sites pulls buildable site paths out of a screen listing; WorldNamed looks up a
 * world behaviour. The tests cover the Moon rocket and Mars portal trips, switching worlds from
 * the top bar and reloading the saved choice, and the asteroid prestige reset.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Achievements;
using Xunit;
using static GameSession;

public class WorldJobsTests
{
    static WorldBehaviour WorldNamed(string name)
    {
        // Single throws when no world, or more than one, has the name, so a missing or duplicated
        // world fails the test here.
        return Worlds().Single(w => w.World.Name == name);
    }

    // The sites the current world offers to build on, e.g. "WorldEarth/SiteWorkplace1".
    static string[] Sites(string screen)
    {
        // The lookahead matches only the site path and leaves out the "/BuildHud/BuildButton"
        // suffix, so "WorldMoon/SiteWorkplace8/BuildHud/BuildButton [button]" yields
        // "WorldMoon/SiteWorkplace8", in screen order.
        return Regex.Matches(screen, @"World\w+/Site\w+(?=/BuildHud/BuildButton)").Select(m => m.Value).ToArray();
    }

    static void Unlock(IncrementalUpgradeType type, params string[] names)
    {
        // With an empty names array, as when ModernAge gets no extra techs, nothing is unlocked.
        foreach (var name in names)
            Incremental.Unlock(new IncrementalUpgrade { Type = type, Name = name });
    }

    // A game in the Modern age (Rockets is the next tech) with the four dinos, loaded from its save.
    static GameSession ModernAge(params string[] extraTechs)
    {
        // The unlocks go into the callback given to Restarted, while the dollars below are added
        // to the running session after it returns.
        var session = Restarted(() =>
        {
            SaveManager.Current.StartTutorialComplete = true;
            Unlock(IncrementalUpgradeType.Tech, "Fire", "Cloth", "Wheel", "Bartering", "Money", "SteamEngine");
            Unlock(IncrementalUpgradeType.Tech, extraTechs);
            Unlock(IncrementalUpgradeType.Dino, Dinos.List.Select(d => d.Name).ToArray());
        });
        // The balance is 1e12 dollars, converted from a double to BigNum.
        Incremental.IncrementAmount(new IncrementalAmount(IncrementalCurrency.Dollars, (BigNum)1e12));
        return session;
    }

    [Fact]
    public void RocketsFlyThreeDinosToTheMoonAndTheMoonsPortalLeadsToMars()
    {
        var session = ModernAge();
        Assert.DoesNotContain("WorldEarth/MoonRocket/BuyPanel/BuyButton", session.Run("screen"));

        // The [4] index picks the fifth age entry in the tech list; the toggle opens it and the
        // next click buys its item, which the assertions below show to be the rocket tech.
        session.Run("click Canvas/TechList/AgeTemplate(Clone)[4]/Toggle");
        var changes = session.Run("click Canvas/TechList/AgeTemplate(Clone)[4]/List/ItemTemplate(Clone)/Button");
        // The rocket is offered on Earth once its tech is unlocked; the trip starts at once, the HUD hidden.
        Assert.Contains("+ WorldEarth/MoonRocket/BuyPanel/BuyButton [button]", changes);
        Assert.Contains("+ Canvas/MainMenu/Settings/Button [button] [disabled]", changes);
        Assert.Contains("+ Canvas/TopBar/DinoButton/Button [button] [disabled]", changes);
        Assert.True(SaveManager.Current.HasAchieved(AchievementType.ReachTheMoon));
        Assert.True(Gui.Views.Skip.Visible);
        // A second into the trip the saved world is still Earth.
        session.Run("wait 1");
        Assert.Equal("Earth", SaveManager.Current.CurrentWorld);

        // Two taps on Skip end the trip.
        session.Run("click Canvas/Skip/Button");
        // The first tap does not end the trip; the second removes the Skip button.
        changes = session.Run("click Canvas/Skip/Button");
        Assert.Contains("- Canvas/Skip/Button [button]", changes);
        Assert.Equal("Moon", SaveManager.Current.CurrentWorld);
        Assert.Equal("Moon", Game.Instance.World.World.Name);
        // Of the four dinos, three move to the Moon and one stays on Earth.
        Assert.Equal(new[] { "Moon", "Moon", "Moon", "Earth" }, Incremental.DinoStates.Select(d => d.World));
        Assert.Equal(3, WorldNamed("Moon").Dinos.Count);
        // The settings button is enabled again a second after arrival.
        Assert.Contains("+ Canvas/MainMenu/Settings/Button [button]", session.Run("wait 1"));

        // The power plant on the Moon brings the portal, bought through the create view.
        Assert.Contains("+ WorldMoon/MarsPortal/BuyPanel/BuyButton [button]", session.Run("click WorldMoon/SiteWorkplace9/BuildHud/BuildButton"));
        session.Run("click Canvas/BuildingCreate/CloseButton");
        changes = session.Run("click WorldMoon/MarsPortal/BuyPanel/BuyButton");
        Assert.Contains("+ Canvas/BuildingCreate/Name \"Mars Portal\"", changes);
        Assert.True(Incremental.MarsAvailable);
        // Three seconds after buying the portal the create view is closed, and Skip is visible
        // again because the trip to Mars has begun.
        session.Run("wait 3");
        session.Run("click Canvas/BuildingCreate/CloseButton");
        Assert.True(Gui.Views.Skip.Visible);

        // Take-off, travel and arrival play out without a skip.
        session.Run("wait 3");
        // Three seconds in, the saved world is still the Moon; four seconds later Skip is gone and
        // Mars is the active world.
        Assert.Equal("Moon", SaveManager.Current.CurrentWorld);
        session.Run("wait 4");
        Assert.False(Gui.Views.Skip.Visible);
        Assert.Equal("Mars", Game.Instance.World.World.Name);
        Assert.Equal(new[] { "Mars", "Mars", "Mars", "Earth" }, Incremental.DinoStates.Select(d => d.World));
        Assert.Equal(3, WorldNamed("Mars").Dinos.Count);
    }

    [Fact]
    public void TopBarButtonsSwitchTheActiveWorldWhichIsSaved()
    {
        // Rockets plus the MarsPortal generic upgrade make both the Moon and Mars buttons appear
        // on the top bar.
        var session = ModernAge("Rockets");
        Unlock(IncrementalUpgradeType.Generic, "MarsPortal");
        session.Run("wait 1");
        var screen = session.Run("screen");
        // Earth offers exactly sites 1 to 7, in that order.
        Assert.Equal(Enumerable.Range(1, 7).Select(i => "WorldEarth/SiteWorkplace" + i), Sites(screen));
        Assert.Contains("Canvas/TopBar/MoonButton [button]", screen);
        Assert.Contains("Canvas/TopBar/MarsButton [button]", screen);
        Assert.DoesNotContain("Canvas/TopBar/EarthButton", screen);

        // The camera travels first, the HUD hidden; the worlds swap halfway through.
        Assert.Contains("+ Canvas/TopBar/MarsButton [button] [disabled]", session.Run("click Canvas/TopBar/MoonButton"));
        Assert.Equal(PanelMask.Hud, Gui.Views.GlobalHideMask);
        Assert.Equal("Earth", Game.Instance.World.World.Name);
        // After two seconds the Moon sites are shown, the Earth sites are removed and the Mars
        // button is enabled again.
        var changes = session.Run("wait 2");
        Assert.Contains("+ WorldMoon/SiteWorkplace8/BuildHud/BuildButton [button]", changes);
        Assert.Contains("- WorldEarth/SiteWorkplace1/BuildHud/BuildButton [button]", changes);
        Assert.Contains("+ Canvas/TopBar/MarsButton [button]", changes);
        Assert.Equal(PanelMask.None, Gui.Views.GlobalHideMask);

        session.Run("wait 6");
        // The restart reloads from the save, so the assertions below check what was stored.
        session.Restart();
        Assert.Equal("Moon", SaveManager.Current.CurrentWorld);
        Assert.Equal("Moon", Game.Instance.World.World.Name);
        screen = session.Run("screen");
        Assert.Equal(new[] { "WorldMoon/SiteWorkplace8", "WorldMoon/SiteWorkplace9" }, Sites(screen));
        Assert.Contains("Canvas/TopBar/EarthButton [button]", screen);
        Assert.DoesNotContain("Canvas/TopBar/MoonButton", screen);

        session.Run("click Canvas/TopBar/MarsButton");
        session.Run("wait 3");
        Assert.Equal("Mars", Game.Instance.World.World.Name);
        // The world being left is deactivated, not just hidden.
        Assert.False(WorldNamed("Moon").gameObject.activeSelf);
        Assert.Equal(new[] { "WorldMars/SiteWorkplace10" }, Sites(session.Run("screen")));

        // A switch to the world already shown does nothing.
        Game.Instance.ChangeWorld("Mars", true);
        Assert.Equal(PanelMask.None, Gui.Views.GlobalHideMask);
        // The Earth-to-Moon timeline stays paused, so no camera trip was started.
        Assert.Equal(UnityEngine.Playables.PlayState.Paused, Game.Instance.WorldCamera.TimelineEarthToMoon.state);
        Assert.Equal("Mars", Game.Instance.World.World.Name);
    }

    [Fact]
    public void TheAsteroidResetsEveryWorldForPrestigePointsOnceTheyDoubleTheIncome()
    {
        var session = new GameSession();
        // On a fresh game the asteroid button is hidden.
        session.Run("tap WorldEarth");
        Assert.False(Gui.Views.TopBar.Asteroid.activeSelf);

        // A rich game on the Moon, whose income would double.
        Unlock(IncrementalUpgradeType.Tech, "Rockets");
        Unlock(IncrementalUpgradeType.Dino, Dinos.List.Select(d => d.Name).ToArray());
        Unlock(IncrementalUpgradeType.Building, "Workplace8", "Workplace9");
        Unlock(IncrementalUpgradeType.Generic, "MarsPortal");
        SaveManager.Current.StartTutorialComplete = true;
        SaveManager.Current.CurrentWorld = "Moon";
        // The state is saved and the session restarted, so the asteroid button comes from the
        // reloaded save.
        Game.Instance.SaveIncremental();
        session.Restart();
        Assert.Contains("Canvas/TopBar/Asteroid/AsteroidButton [button]", session.Run("screen"));
        var points = Incremental.PrestigePointsGenerated;
        // At least 2 points are expected, that is, the income would at least double.
        Assert.True(points.Value >= 2);

        var prompt = session.Run("click Canvas/TopBar/Asteroid/AsteroidButton");
        // The prompt shows the points rounded to two decimals as its Percent value.
        Assert.Contains("+ Canvas/AsteroidPrompt/PromptText {Percent=" + System.Math.Round(points.Value, 2) + "}", prompt);
        session.Run("click Canvas/AsteroidPrompt/YesButton");
        Assert.True(SaveManager.Current.HasAchieved(AchievementType.Prestige));
        Assert.Equal("Earth", Game.Instance.World.World.Name);
        // Accepting returns to Earth and hides the full interface.
        Assert.Equal(PanelMask.Full, Gui.Views.GlobalHideMask);

        // The reset comes six seconds into the impact.
        session.Run("wait 5");
        // Five seconds in, the buildings are still there but the asteroid button is already
        // hidden; two seconds later everything is cleared.
        Assert.NotEmpty(Incremental.Buildings);
        Assert.False(Gui.Views.TopBar.Asteroid.activeSelf);
        session.Run("wait 2");
        Assert.Empty(Incremental.Buildings);
        Assert.Empty(Incremental.DinoStates);
        Assert.False(Incremental.MoonAvailable);
        // The points earned become both the stored prestige points and the multiplier.
        Assert.Equal(points, Incremental.PrestigePoints);
        Assert.Equal(points, Incremental.PrestigeMultiplier);
        Assert.All(Worlds(), w => Assert.Empty(w.Dinos));
        // No building site in any world keeps a building behaviour.
        Assert.All(Worlds(), w => Assert.All(w.BuildingSites, site => Assert.False(site.BuildingBehaviour)));

        session.Run("wait 3");
        // Ten seconds after accepting, the interface is shown again and the asteroid sequence's
        // parent is inactive.
        Assert.Equal(PanelMask.None, Gui.Views.GlobalHideMask);
        Assert.False(Game.Instance.World.AsteroidSequence.transform.parent.gameObject.activeSelf);
        Assert.False(Gui.Views.TopBar.Asteroid.activeSelf);

        // The portal bought before the reset is offered again once the Moon has its power plant.
        Unlock(IncrementalUpgradeType.Tech, "Rockets");
        session.Run("click Canvas/TopBar/MoonButton");
        session.Run("wait 3");
        Unlock(IncrementalUpgradeType.Building, "Workplace9");
        Assert.Contains("+ WorldMoon/MarsPortal/BuyPanel/BuyButton [button]", session.Run("wait 1"));
    }
}
