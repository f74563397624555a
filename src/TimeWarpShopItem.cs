/*
 * Buying a time warp deducts the cost, then grants TimeWarp worth of offline progress, counting
 * any ad boost still running. It then moves the ad boost end earlier by the same span and, if
 * asked, shows the result.
 */
using System;
using UnityEngine;

public class TimeWarpShopItem : ShopItem
{
	public TimeSpan TimeWarp;

	public override string Name => $"TimeWarp" + TimeWarp.TotalDays;

	public override void Buy(bool gui = false)
	{
		base.Buy(gui);
		double adBoostSeconds = 0;
		if(SaveManager.Current.AdBoostEndTime > DateTime.Now)
		{
			adBoostSeconds = (SaveManager.Current.AdBoostEndTime - DateTime.Now).TotalSeconds;
		}
		OfflineProgress offlineProgress = SingletonMonoBehaviour<Game>.Instance.UpdateOfflineTime(TimeWarp, adBoostSeconds);
		// The guard keeps the subtraction from going below DateTime.MinValue, where it would
		// throw.
		if(SaveManager.Current.AdBoostEndTime > DateTime.MinValue + TimeWarp)
		{
			SaveManager.Current.AdBoostEndTime -= TimeWarp;
		}
		SaveManager.Save();
		SingletonMonoBehaviour<Game>.Instance.SaveIncremental(); // Important to do this after AdBoostEndTime is changed.
		if(gui)
		{
			Gui.Views.Timewarp.Push(offlineProgress);
		}
	}
}
