/*
 * A static catalog: one ad-boost item is held on its own, and List holds three time warps and
 * three multipliers, each with a hard-currency cost.
 */
using System;
using System.Collections.Generic;

public class ShopItems
{
	public static AdWatchBoostShopItem AdWatchBoost = new AdWatchBoostShopItem()
	{
		Multiplier = 2,
		Cost = 30,
	};

	public static List<ShopItem> List = new List<ShopItem>()
	{
		new TimeWarpShopItem()
		{
			// A one-day TimeWarp makes Name "TimeWarp1", which picks this entry's localization
			// keys.
			TimeWarp = TimeSpan.FromDays(1),
			Cost = 10,
		},
		new TimeWarpShopItem()
		{
			TimeWarp = TimeSpan.FromDays(7),
			Cost = 25,
		},
		new TimeWarpShopItem()
		{
			TimeWarp = TimeSpan.FromDays(14),
			Cost = 40,
		},
		new MultiplierShopItem()
		{
			Multiplier = 3,
			Cost = 20,
		},
		new MultiplierShopItem()
		{
			Multiplier = 12,
			Cost = 50,
		},
		new MultiplierShopItem()
		{
			Multiplier = 27,
			Cost = 100,
		},
	};
}
