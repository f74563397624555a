/*
 * A static catalogue of products sold for real money: four diamond packs and one starter pack.
 */
using System;

/// <summary>
/// The products sold for real money.
/// </summary>
public static class IAPs
{
    /// <summary>
    /// HardCurrencyStore clones one item per entry, in this order, and names each clone by its
    /// ReferenceName.
    /// </summary>
    public static HardCurrencyIAP[] Packs =
    {
        new HardCurrencyIAP { ProductId = "diamonds_small", ReferenceName = "Small", Amount = 50 },
        new HardCurrencyIAP { ProductId = "diamonds_medium", ReferenceName = "Medium", Amount = 150 },
        new HardCurrencyIAP { ProductId = "diamonds_large", ReferenceName = "Large", Amount = 400 },
        new HardCurrencyIAP { ProductId = "diamonds_huge", ReferenceName = "Huge", Amount = 1000 },
    };

    /// <summary>
    /// A single product that bundles 100 diamonds, a one-day time warp and a 3x multiplier.
    /// </summary>
    public static StarterPackIAP StarterPack = new StarterPackIAP
    {
        ProductId = "starter_pack",
        HardCurrency = 100,
        TimeWarp = new TimeWarpShopItem { TimeWarp = TimeSpan.FromDays(1) },
        Multiplier = new MultiplierShopItem { Multiplier = 3 },
    };
}
