/*
 * Data for a generic building resource: a base cost converted into its cost currency, a building
 * scene name built from MeshName, and an optional prerequisite. IsAvailable checks that
 * prerequisite against the given incremental state.
 */
using System;
using UnityEngine;

[Serializable]
public class GenericResource : ResourceType
{
	public double BaseCost;
	public string MeshName;
	public IncrementalCurrency CostCurrency;

	public IncrementalUpgradeType RequireType;
	public string RequireName;

	public string SceneName
	{
		get
		{
			return "Building" + MeshName;
		}
	}

	public IncrementalAmount Cost
	{
		get
		{
			// The converted base cost is rounded to a whole number before it becomes a BigNum.
			return new IncrementalAmount(CostCurrency, (BigNum)System.Math.Round(GameVars.BaseAmountToCurrency(BaseCost, CostCurrency)));
		}
	}

	public IncrementalUpgrade IncrementalUpgrade
	{
		get
		{
			IncrementalUpgrade upgrade = new IncrementalUpgrade();

			upgrade.Type = IncrementalUpgradeType.Generic;
			upgrade.Name = Name;

			return upgrade;
		}
	}

	public bool IsAvailable(IncrementalState state)
	{
		// Requirement kinds other than Building and Tech count as met.
		if(RequireType == IncrementalUpgradeType.None)
			return true;
		else if(RequireType == IncrementalUpgradeType.Building)
			return state.GetBuildingOfType(BuildingTypes.ByName(RequireName)) != null;
		else if(RequireType == IncrementalUpgradeType.Tech)
		{
			TechState tech = state.GetTechState(RequireName);

			return tech != null && tech.Unlocked;
		}

		return true;
	}
}
