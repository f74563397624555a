/*
 * Adds its Multiplier to the saved multiplier after the base purchase deducts its hard-currency
 * cost.
 */
using UnityEngine;

public class MultiplierShopItem : ShopItem
{
	public int Multiplier;

	public override string Name => $"Multiplier" + Multiplier;

	public override void Buy(bool gui = false)
	{
		base.Buy(gui);
		SaveManager.Current.Multiplier += Multiplier;
		SaveManager.Save();
	}
}
