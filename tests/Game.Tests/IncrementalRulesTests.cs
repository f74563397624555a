/*
 * Checks the incremental economy through Game.Instance.Incremental: what each upgrade type costs,
 * that a purchase needs the full price and takes exactly that, how prices grow, that a tech needs
 * its prerequisites and is bought only once, and how dino multipliers scale auto taps. Each test
 * constructs a GameSession before it reads Game.Instance.
 */
using Xunit;

public class IncrementalRulesTests
{
    /// <summary>
    /// Only the type and name are set, and the incremental methods identify the upgrade by these;
    /// its ToString supplies the assertion messages.
    /// </summary>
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
        // The cases share one session and run in order. Each starts with an empty balance in its
        // currency because the previous purchase spent that balance back to zero; for example,
        // Workplace1 leaves 0 taps before Rex is priced in taps.
        foreach (var (upgrade, price) in cases)
        {
            Assert.Equal(price, incremental.GetPrice(upgrade));
            // One short of the price, such as 24 taps against Workplace1's 25, must not be enough;
            // the single unit added next makes the balance exactly the price.
            incremental.IncrementAmount(Amount(price.Currency, price.Amount.Value - 1));
            Assert.False(incremental.CanBuy(upgrade), upgrade + " is bought one short of its price");
            incremental.IncrementAmount(Amount(price.Currency, 1));
            Assert.True(incremental.CanBuy(upgrade), upgrade.ToString());
            incremental.Buy(upgrade);
            // The balance held exactly the price, so a return to zero shows Buy took that amount
            // and no more.
            Assert.Equal(BigNum.Zero, incremental.GetAmount(price.Currency).Amount);
        }

        Assert.Equal(1, incremental.GetBuildingOfType(BuildingTypes.ByName("Workplace1")).ImprovementLevel);
        Assert.True(incremental.IsTechUnlocked("Fire"));
        Assert.Equal("Rex", incremental.DinoStates[0].Name);
        Assert.True(incremental.IsGenericUnlocked("MoonRocket"));

        // The next level costs 15 % more; each next dino ten times more, past the table too.
        Assert.Equal(Amount(IncrementalCurrency.Taps, 29), incremental.GetPrice(cases[0].Item1));
        // With one Rex owned, the next dino costs 10 × 10 = 100 taps.
        Assert.Equal(Amount(IncrementalCurrency.Taps, 100), incremental.GetPrice(cases[2].Item1));
        // Unlock grants a dino without paying, so four calls raise the owned dinos from 1 to 5 and
        // the next costs 10 × 10^5 = 1000000 taps.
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
        // The meat is more than Wheel costs, as the later CanBuy shows, so only the prerequisites
        // decide the first checks.
        incremental.IncrementAmount(Amount(IncrementalCurrency.Meat, 10000));

        Assert.False(incremental.CanBuy(wheel));
        incremental.Unlock(Upgrade(IncrementalUpgradeType.Tech, "Fire"));
        Assert.False(incremental.CanBuy(wheel));
        incremental.Unlock(Upgrade(IncrementalUpgradeType.Tech, "Cloth"));
        Assert.True(incremental.CanBuy(wheel));

        incremental.Buy(wheel);
        Assert.True(incremental.IsTechUnlocked("Wheel"));
        // Once owned, Wheel is no longer offered even though the prerequisites still hold.
        Assert.False(incremental.CanBuy(wheel));
    }

    [Fact]
    public void DinoMultipliersApplyToEveryDinosAutoTaps()
    {
        new GameSession();
        var incremental = Game.Instance.Incremental;
        // Rex adds 2 and Raptor 1 auto taps a second, then Raptor doubles them all.
        incremental.Unlock(Upgrade(IncrementalUpgradeType.Dino, "Rex"));
        incremental.Unlock(Upgrade(IncrementalUpgradeType.Dino, "Raptor"));
        // A short Update recomputes the rates: (2 + 1) × 2 gives the 6 auto taps a second checked
        // next.
        incremental.Update(0.01);
        Assert.Equal((BigNum)6, incremental.AutoTapsPerSecond);
    }
}
