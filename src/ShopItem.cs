/*
 * A base shop entry: Buy deducts Cost from hard currency and saves, and a subclass's Name forms
 * the localization keys for title and description.
 */
using I2.Loc;
using UnityEngine;

public class ShopItem
{
	public int Cost;
	public string IAP;

	/// <summary>
	/// For example, Name "Multiplier3" looks up "ShopMultiplier3" and "ShopMultiplier3Description".
	/// </summary>
	public string Title => ScriptLocalization.Get($"Shop" + Name);
	public string Description => ScriptLocalization.Get($"Shop" + Name + "Description");

	public virtual string Name => string.Empty;

	public virtual void Buy(bool gui = false)
	{
		SaveManager.Current.HardCurrency -= Cost;
		SaveManager.Save();
	}

	public virtual bool CanBuy()
	{
		return Cost <= SaveManager.Current.HardCurrency;
	}
}
