using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Balance values. Base amounts are counted in taps: one unit of a currency is worth its exchange
/// rate in taps.
/// </summary>
public static class GameVars
{
	public static double[] ExchangeRates = { 1, 2, 3, 5, 8, 13, 21, 34, 55, 89, 144, 233 };

	/// <summary>
	/// The first dino takes a few seconds of tapping; each next one costs ten times more.
	/// </summary>
	public static List<IncrementalAmount> DinoCosts = new List<IncrementalAmount>
	{
		new IncrementalAmount(IncrementalCurrency.Taps, 10),
		new IncrementalAmount(IncrementalCurrency.Taps, 100),
		new IncrementalAmount(IncrementalCurrency.Taps, 1000),
		new IncrementalAmount(IncrementalCurrency.Taps, 10000),
		new IncrementalAmount(IncrementalCurrency.Taps, 100000),
	};

	/// <summary>
	/// Every 25 levels a building can level up, which halves its generation period.
	/// </summary>
	public static int LevelUpIteration = 25;
	public static double LevelUpIterationTimeMultiplier = 0.5;

	public static int MaxAdBoostPerDay = 6;
	public static TimeSpan AdBoostTimeSpan = TimeSpan.FromHours(4);
	public static TimeSpan TimeBetweenRateUs = TimeSpan.FromDays(2);
	public static TimeSpan MinUfoRewardTime = TimeSpan.FromMinutes(1);
	public static TimeSpan MaxUfoRewardTime = TimeSpan.FromMinutes(10);
	public static Vector3 BuildingCenterOffset = new Vector3(0, 2, 0);

	/// <summary>
	/// GameData holds the ad timewarp spans in minutes.
	/// </summary>
	public static TimeSpan FirstTimeAdTimewarp { get { return TimeSpan.FromMinutes(GameData.Inst.firstTimeAdTimewarp); } }
	public static TimeSpan MaxTimeBetweenAdTimewarp { get { return TimeSpan.FromMinutes(GameData.Inst.maxTimeBetweenAdTimewarp); } }

	/// <summary>
	/// Past the DinoCosts table each dino costs ten times the one before.
	/// </summary>
	public static double DinoCostMultiplier(int dinos)
	{
		return 10;
	}

	public static double BaseAmountToCurrency(double baseAmount, IncrementalCurrency currency)
	{
		return baseAmount / ExchangeRates[(int)currency];
	}

	public static BigNum ToBaseAmount(IncrementalAmount amount)
	{
		return amount.Amount * ExchangeRates[(int)amount.Currency];
	}
}
