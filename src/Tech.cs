/*
 * Data for one tech: its age, its base cost in a currency and its multiplier. Cost is converted
 * and rounded as in GenericResource, and a Tech-typed upgrade descriptor carries its name.
 */
using System;
using UnityEngine;

[Serializable]
public class Tech : ResourceType
{
	public string Age;
	public double BaseCost;
	public IncrementalCurrency CostCurrency;
	public IncrementalMultiplier Multiplier;

	public IncrementalAmount Cost
	{
		get
		{
			return new IncrementalAmount(CostCurrency, (BigNum)System.Math.Round(GameVars.BaseAmountToCurrency(BaseCost, CostCurrency)));
		}
	}

	public IncrementalUpgrade IncrementalUpgrade
	{
		get
		{
			IncrementalUpgrade upgrade = new IncrementalUpgrade();

			upgrade.Type = IncrementalUpgradeType.Tech;
			upgrade.Name = Name;

			return upgrade;
		}
	}
}
