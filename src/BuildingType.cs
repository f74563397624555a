using System;
using UnityEngine;

/// <summary>
/// A workplace. Costs and generation are given in base amounts (taps) and grow geometrically with
/// the level.
/// </summary>
[Serializable]
public class BuildingType : ResourceType
{
	public string MeshName;
	public double BaseCost;
	public IncrementalCurrency CostCurrency;
	public double CostMultiplier;
	public IncrementalCurrency GenerationCurrency;
	public double BaseGeneration;
	public double GenerationMultiplier;
	/// <summary>
	/// Seconds between two payouts before any level-up iteration.
	/// </summary>
	public double GenerationPeriod;

	public string SceneName
	{
		get
		{
			return "Building" + MeshName;
		}
	}

	public IncrementalUpgrade IncrementalUpgrade
	{
		get
		{
			IncrementalUpgrade upgrade = new IncrementalUpgrade();

			upgrade.Type = IncrementalUpgradeType.Building;
			upgrade.Name = Name;

			return upgrade;
		}
	}

	/// <summary>
	/// Price of the step up from a level (level 0 buys the building), rounded to a whole amount.
	/// </summary>
	public IncrementalAmount ImproveCostAtLevel(int level)
	{
		return new IncrementalAmount(CostCurrency, Math.Round(GameVars.BaseAmountToCurrency(BaseCost, CostCurrency) * Math.Pow(CostMultiplier, level)));
	}

	public IncrementalAmount GenerationPerPeriodAtLevel(int level)
	{
		return new IncrementalAmount(GenerationCurrency, GameVars.BaseAmountToCurrency(BaseGeneration, GenerationCurrency) * Math.Pow(GenerationMultiplier, level));
	}
}
