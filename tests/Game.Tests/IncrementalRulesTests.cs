using System.IO;
using Xunit;

public class IncrementalRulesTests
{
    static IncrementalUpgrade Upgrade(IncrementalUpgradeType type, string name)
    {
        return new IncrementalUpgrade { Type = type, Name = name };
    }

    static IncrementalAmount Amount(IncrementalCurrency currency, double amount)
    {
        return new IncrementalAmount(currency, amount);
    }

    [Fact]
    public void EachUpgradeTypeCostsItsPriceAndIsGrantedWhenBought()
    {
        new GameSession();
        var incremental = Game.Instance.Incremental;
        // Prices are the base cost in taps over the currency's exchange rate.
        var cases = new[]
        {
            (Upgrade(IncrementalUpgradeType.Building, "Workplace1"), Amount(IncrementalCurrency.Taps, 25)),
            (Upgrade(IncrementalUpgradeType.Tech, "Fire"), Amount(IncrementalCurrency.Berries, 75)),
            (Upgrade(IncrementalUpgradeType.Dino, "Rex"), Amount(IncrementalCurrency.Taps, 10)),
            (Upgrade(IncrementalUpgradeType.Generic, "MoonRocket"), Amount(IncrementalCurrency.Dollars, 147059)),
        };
        foreach (var (upgrade, price) in cases)
        {
            Assert.Equal(price, incremental.GetPrice(upgrade));
            incremental.IncrementAmount(Amount(price.Currency, price.Amount.Value - 1));
            Assert.False(incremental.CanBuy(upgrade), upgrade + " is bought one short of its price");
            incremental.IncrementAmount(Amount(price.Currency, 1));
            Assert.True(incremental.CanBuy(upgrade), upgrade.ToString());
            incremental.Buy(upgrade);
            Assert.Equal(BigNum.Zero, incremental.GetAmount(price.Currency).Amount);
        }

        Assert.Equal(1, incremental.GetBuildingOfType(BuildingTypes.ByName("Workplace1")).ImprovementLevel);
        Assert.True(incremental.IsTechUnlocked("Fire"));
        Assert.Equal("Rex", incremental.DinoStates[0].Name);
        Assert.True(incremental.IsGenericUnlocked("MoonRocket"));

        // The next level costs 15 % more; each next dino ten times more, past the table too.
        Assert.Equal(Amount(IncrementalCurrency.Taps, 29), incremental.GetPrice(cases[0].Item1));
        Assert.Equal(Amount(IncrementalCurrency.Taps, 100), incremental.GetPrice(cases[2].Item1));
        for (int i = 0; i < 4; i++)
            incremental.Unlock(cases[2].Item1);
        Assert.Equal(Amount(IncrementalCurrency.Taps, 1000000), incremental.GetPrice(cases[2].Item1));
    }

    [Fact]
    public void TechNeedsEveryTechOfThePreviousAgeAndIsBoughtOnce()
    {
        new GameSession();
        var incremental = Game.Instance.Incremental;
        var wheel = Upgrade(IncrementalUpgradeType.Tech, "Wheel");
        incremental.IncrementAmount(Amount(IncrementalCurrency.Meat, 10000));

        Assert.False(incremental.CanBuy(wheel));
        incremental.Unlock(Upgrade(IncrementalUpgradeType.Tech, "Fire"));
        Assert.False(incremental.CanBuy(wheel));
        incremental.Unlock(Upgrade(IncrementalUpgradeType.Tech, "Cloth"));
        Assert.True(incremental.CanBuy(wheel));

        incremental.Buy(wheel);
        Assert.True(incremental.IsTechUnlocked("Wheel"));
        Assert.False(incremental.CanBuy(wheel));
    }

    [Fact]
    public void PrestigeKeepsItsPointsRaisesTheMultiplierAndResetsTheRun()
    {
        new GameSession();
        var incremental = Game.Instance.Incremental;
        Assert.False(incremental.CanPrestige());

        incremental.Unlock(Upgrade(IncrementalUpgradeType.Building, "Workplace10"));
        incremental.Unlock(Upgrade(IncrementalUpgradeType.Tech, "Fire"));
        incremental.Unlock(Upgrade(IncrementalUpgradeType.Dino, "Rex"));
        incremental.IncrementAmount(Amount(IncrementalCurrency.Taps, 500));
        Assert.True(incremental.CanPrestige());
        var points = incremental.PrestigePointsGenerated;

        incremental.Prestige();

        Assert.Equal(points, incremental.PrestigePoints);
        Assert.Empty(incremental.Buildings);
        // The tech list looks its techs up again, which makes locked states.
        Assert.DoesNotContain(incremental.TechStates, t => t.Unlocked);
        Assert.Empty(incremental.DinoStates);
        Assert.All(incremental.Amounts, a => Assert.Equal(BigNum.Zero, a.Amount));
        Assert.Equal(points, incremental.CurrentMultiplier);
        // A tap now earns the points, rounded.
        incremental.Update(0.1);
        incremental.Click();
        Assert.Equal(points.Round(), incremental.GetAmount(IncrementalCurrency.Taps).Amount);
    }

    [Fact]
    public void MultipliersOfTechsAndDinosApplyToTheirTargets()
    {
        new GameSession();
        var incremental = Game.Instance.Incremental;
        incremental.Unlock(Upgrade(IncrementalUpgradeType.Building, "Workplace1"));
        incremental.Update(0.01);
        var building = incremental.Buildings[0];
        Assert.Equal(Amount(IncrementalCurrency.Berries, 2), building.GenerationPerPeriod(incremental));

        // Fire doubles Workplace1.
        incremental.Unlock(Upgrade(IncrementalUpgradeType.Tech, "Fire"));
        incremental.Update(0.01);
        Assert.Equal(Amount(IncrementalCurrency.Berries, 4), building.GenerationPerPeriod(incremental));

        // Trike doubles taps.
        incremental.Unlock(Upgrade(IncrementalUpgradeType.Dino, "Trike"));
        incremental.Update(0.01);
        var taps = incremental.GetAmount(IncrementalCurrency.Taps).Amount;
        incremental.Click();
        Assert.Equal(taps + 2, incremental.GetAmount(IncrementalCurrency.Taps).Amount);

        // Rex adds 2 and Raptor 1 auto taps a second, then Raptor doubles them all.
        incremental.Unlock(Upgrade(IncrementalUpgradeType.Dino, "Rex"));
        incremental.Unlock(Upgrade(IncrementalUpgradeType.Dino, "Raptor"));
        incremental.Update(0.01);
        Assert.Equal((BigNum)6, incremental.AutoTapsPerSecond);
    }

    [Fact]
    public void SaveKeepsThePreviousAsBackupAndReportsAFailedWrite()
    {
        var session = new GameSession();
        var incremental = Game.Instance.Incremental;
        incremental.Unlock(Upgrade(IncrementalUpgradeType.Building, "Workplace1"));
        incremental.Unlock(Upgrade(IncrementalUpgradeType.Tech, "Fire"));
        incremental.Unlock(Upgrade(IncrementalUpgradeType.Dino, "Rex"));
        incremental.IncrementAmount(Amount(IncrementalCurrency.Taps, 42));
        Game.Instance.SaveIncremental();
        int diamonds = SaveManager.Current.HardCurrency;
        SaveManager.Current.HardCurrency = diamonds + 7;
        SaveManager.Save();

        Assert.Equal(diamonds, SaveManager.GetBackup().HardCurrency);
        // Read back as a new process would, the save writes the same bytes again.
        SaveManager.Current = null;
        var loaded = SaveManager.Current;
        Assert.Equal(diamonds + 7, loaded.HardCurrency);
        Assert.Equal((BigNum)42, loaded.IncrementalState.GetAmount(IncrementalCurrency.Taps).Amount);
        Assert.Equal("Workplace1", loaded.IncrementalState.Buildings[0].BuildingTypeName);
        Assert.Equal(incremental.GetTechState("Fire").Multiplier, loaded.IncrementalState.GetTechState("Fire").Multiplier);
        Assert.Equal(incremental.DinoStates[0].Multipliers, loaded.IncrementalState.DinoStates[0].Multipliers);
        var file = Path.Combine(session.DataDir, "save.dat");
        var bytes = File.ReadAllBytes(file);
        SaveManager.Save();
        Assert.Equal(bytes, File.ReadAllBytes(file));

        // A folder in the save file's place makes the write fail.
        File.Delete(file);
        Directory.CreateDirectory(file);
        int errors = 0;
        System.Action onError = () => errors++;
        SaveManager.OnSaveError += onError;
        try
        {
            SaveManager.Save();
        }
        finally
        {
            SaveManager.OnSaveError -= onError;
        }
        Assert.Equal(1, errors);
        Assert.True(Gui.Views.Warning.Visible);
        Assert.Equal(I2.Loc.ScriptLocalization.SaveErrorMessage, Gui.Views.Warning.Text.text);
    }
}
