/*
 * Runs the game through GameSession's text commands and checks building purchase, improving up to
 * a level-up, tapping a built workplace, and the bartering and money techs. Each command returns
 * the screen changes it caused: + for an element that appears and - for one that leaves. The tests
 * check these against balances, missions and the save, read from the static game state, which Give
 * and NoPayout also set directly.
 */
using System;
using System.Linq;
using Achievements;
using Xunit;
using static GameSession;

public class BuildingJobsTests
{
    const string Build1 = "WorldEarth/SiteWorkplace1/BuildHud/BuildButton";
    const string Card = "Canvas/BuildingStats/StatsTemplate(Clone)";

    /// <summary>
    /// Adds to the balance straight through the incremental state, with no tap or purchase behind
    /// it.
    /// </summary>
    static void Give(IncrementalCurrency currency, BigNum amount)
    {
        Incremental.IncrementAmount(new IncrementalAmount(currency, amount));
    }

    // The berry bush bought with taps, as the player does once the button is affordable.
    static void BuildBerryBush(GameSession session)
    {
        // The 24 given plus the one this tap earns make the 25 taps that the first test finds the
        // bush costs; the tap also brings the now affordable button onto the screen before the
        // click.
        Give(IncrementalCurrency.Taps, 24);
        session.Run("tap WorldEarth");
        session.Run("click " + Build1);
    }

    [Fact]
    public void BuildButtonBuysTheWorkplaceWhenAffordableAndItIsBuiltAgainAfterARestart()
    {
        var session = new GameSession();
        // Clicked before it is affordable, the button buys nothing.
        session.Run("click " + Build1);
        Assert.Empty(Incremental.Buildings);

        // 24 taps leave the button hidden and the 25th shows it; the purchase then spends all 25,
        // as the zero balance checked below shows.
        for (int i = 0; i < 24; i++)
            session.Run("tap WorldEarth");
        Assert.Contains("+ " + Build1 + " [button]", session.Run("tap WorldEarth"));
        var changes = session.Run("click " + Build1);

        Assert.Contains("- " + Build1 + " [button]", changes);
        Assert.Contains("+ Canvas/BuildingCreate/Name \"Berry Bush\"", changes);
        Assert.Contains("+ " + Card + "/CurrentLevel {Level=1}", changes);
        Assert.Equal("Workplace1", Assert.Single(Incremental.Buildings).BuildingTypeName);
        Assert.Equal((BigNum)0d, Amount(IncrementalCurrency.Taps));
        Assert.True(Gui.Views.BuildingCreate.Visible);
        Assert.True(SaveManager.Current.HasAchieved(AchievementType.BuildWorkplace1));

        // Six seconds cover the five-second autosave, so the restart loads a save that holds the
        // building.
        session.Run("wait 6");
        session.Restart();

        Assert.True(Game.Instance.World.BuildingSites[0].BuildingBehaviour);
        // The cards of the empty sites follow the state after a load with a building.
        Assert.Contains("WorldEarth/SiteWorkplace2/BuildHud/BuildButton [button] [disabled]", session.Run("screen"));
    }

    [Fact]
    public void HoldingImproveRepeatsUpToTheLevelUpWhichOpensTheLevelUpScene()
    {
        var session = new GameSession();
        BuildBerryBush(session);
        session.Run("click Canvas/BuildingCreate/CloseButton");
        var type = BuildingTypes.ByName("Workplace1");
        // Exactly the cost of improving from level 1 to the level-up iteration, which the asserts
        // below put at 25.
        Give(IncrementalCurrency.Taps, BuildingHUDStats.UpgradeCostToLevel(type, GameVars.LevelUpIteration).Amount);

        // Holding for six seconds repeats the improve click; the hold count of 24 is the steps
        // from level 1 to 25, after which the level-up button takes over.
        var changes = session.Run("hold " + Card + "/ImproveButton 6");

        Assert.Contains("+ " + Card + "/CurrentLevel {Level=25}", changes);
        Assert.Contains("+ " + Card + "/LevelUpButton [button]", changes);
        Assert.Equal(24, MissionsManager.Inst.GetBuildingHold("Workplace1"));
        Assert.Equal(25, MissionsManager.Inst.GetBuildingLevels("Workplace1"));
        // The first mission asks for five levels of the berry bush.
        Assert.True(MissionsManager.Inst.PendingReward);

        session.Run("click " + Card + "/LevelUpButton");

        var building = Incremental.GetBuildingOfType(type);
        Assert.Equal(1, building.LevelIterations);
        Assert.Equal(1d, building.GenerationPeriod);
        Assert.True(Gui.Views.BuildingLevelUp.Visible);
    }

    [Fact]
    public void TappingABuildingAdvancesItAndCountsForTheMissionAndTheTapTutorial()
    {
        var session = new GameSession();
        BuildBerryBush(session);
        // With the hold and new tech tutorials done and twenty minutes of play time added, one
        // waited second brings the tap hint up on the card.
        SaveManager.Current.HoldTutorialComplete = SaveManager.Current.NewTechTutorialComplete = true;
        SaveManager.Current.AddPlayTime(20 * 60);
        Assert.Contains("+ " + Card + "/BuildingTapTutorial [hint]", session.Run("wait 1"));
        NoPayout();
        // The next empty site shows what it builds and what it costs.
        var screen = session.Run("screen");
        Assert.Contains("WorldEarth/SiteWorkplace2/BuildHud/BuildTitle {Title=FISHING HUT}", screen);
        Assert.Contains("WorldEarth/SiteWorkplace2/BuildHud/BuildCost {Amount=75, Currency=<sprite=1>}", screen);

        session.Run("tap WorldEarth/SiteWorkplace1");

        Assert.Equal(1, MissionsManager.Inst.GetBuildingTaps("Workplace1"));
        // The tap moves the bush's timer on from the zero NoPayout set; the expected 0.2 + 1/30 is
        // compared to four decimals.
        Assert.Equal(0.2 + 1 / 30d, Incremental.Buildings[0].SecondsSinceLastGeneration, 4);
        Assert.True(SaveManager.Current.TapBuildingTutorialComplete);
        // The hint leaves with its exit timeline.
        Assert.Contains("- " + Card + "/BuildingTapTutorial [hint]", session.Run("wait 1"));
    }

    [Fact]
    public void BarteringTradesBetweenNeighboursAndMoneyTurnsEveryBalanceIntoDollars()
    {
        var session = new GameSession();
        // Two workplaces and three techs are unlocked, wood and fish given and the start tutorial
        // skipped, then saved and restarted so the game loads this state from disk.
        foreach (var name in new[] { "Workplace1", "Workplace2" })
            Incremental.Unlock(BuildingTypes.ByName(name).IncrementalUpgrade);
        foreach (var name in new[] { "Fire", "Cloth", "Wheel" })
            Incremental.Unlock(Techs.ByName(name).IncrementalUpgrade);
        Give(IncrementalCurrency.Wood, 5000);
        Give(IncrementalCurrency.Fish, 100);
        SaveManager.Current.StartTutorialComplete = true;
        Game.Instance.SaveIncremental();
        session.Restart();

        // Opening the second age and buying its second item brings the exchange button onto the
        // card and opens the bartering tutorial.
        session.Run("click Canvas/TechList/AgeTemplate(Clone)[1]/Toggle");
        var changes = session.Run("click Canvas/TechList/AgeTemplate(Clone)[1]/List/ItemTemplate(Clone)[1]/Button");
        Assert.Contains("+ Canvas/BuildingStats/ExchangeTemplate(Clone)/Button [button]", changes);
        Assert.True(Gui.Views.BarteringTutorial.Visible);
        session.Run("click Canvas/BarteringTutorial/OkButton");
        // The new age's transition runs once the tutorial is closed.
        session.Run("wait 8");
        Assert.False(Gui.Views.BarteringTutorial.Visible);

        // The fishing hut's fish go to the berry bush before it: a tenth, at 3 taps a fish for 2 a berry.
        NoPayout();
        BigNum fish = Amount(IncrementalCurrency.Fish), berries = Amount(IncrementalCurrency.Berries);
        session.Run("click Canvas/BuildingStats/ExchangeTemplate(Clone)/Button");
        // Worked through with 100 fish: 10 are traded and Round(10 × 1.5) = 15 berries come in.
        var traded = (fish * 0.1).Floor();
        Assert.Equal(fish - traded, Amount(IncrementalCurrency.Fish));
        Assert.Equal(berries + (traded * 1.5).Round(), Amount(IncrementalCurrency.Berries));

        var money = Techs.ByName("Money").IncrementalUpgrade;
        Give(IncrementalCurrency.Bronze, Incremental.GetPrice(money).Amount);
        session.Run("click Canvas/TechList/AgeTemplate(Clone)[2]/Toggle");
        NoPayout();
        var balances = Incremental.Amounts.ToArray();
        changes = session.Run("click Canvas/TechList/AgeTemplate(Clone)[2]/List/ItemTemplate(Clone)/Button");

        Assert.True(Incremental.UseSingleCurrency);
        Assert.True(Gui.Views.MoneyTutorial.Visible);
        Assert.Contains("- Canvas/BuildingStats/ExchangeTemplate(Clone)/Button [button]", changes);
        // Each balance but bronze becomes its amount times its rate over the dollar rate, rounded
        // per currency; at a rate twice the dollar's, 10 units give 20 dollars. Bronze is left out
        // because it pays for Money.
        var dollars = balances.Where(b => b.Currency != IncrementalCurrency.Bronze)
            .Sum(b => Math.Round(b.Amount.Value * GameVars.ExchangeRates[(int)b.Currency] / GameVars.ExchangeRates[(int)IncrementalCurrency.Dollars]));
        Assert.Equal((BigNum)dollars, Amount(IncrementalCurrency.Dollars));
        Assert.All(Incremental.Amounts.Where(a => a.Currency != IncrementalCurrency.Dollars), a => Assert.Equal((BigNum)0d, a.Amount));
    }
}
