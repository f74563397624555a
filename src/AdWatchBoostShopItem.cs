/*
 * Adds its Multiplier to the saved ad boost multiplier after the base purchase deducts its cost.
 */
using UnityEngine;

public class AdWatchBoostShopItem : ShopItem
{
	public int Multiplier;

	public override string Name => $"AdWatchBoost";

	public override void Buy(bool gui = false)
	{
		base.Buy(gui);
		SaveManager.Current.AdBoostMultiplier += Multiplier;
		SaveManager.Save();
	}
}
