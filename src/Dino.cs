/*
 * Serializable data for one dino kind: its scene path, multipliers and the terrain flags it may
 * walk on, plus a Dino-typed upgrade descriptor that carries its name.
 */
using System;
using UnityEngine;

[Serializable]
public class Dino : ResourceType
{
	public string Scene;
	public IncrementalMultiplier[] Multipliers;

	[EnumFlags]
	public SphereGrid.TerrainType walkableTerrain = SphereGrid.TerrainType.Ground;

	public string SceneName
	{
		get
		{
			// Drops the folder and the extension, so "Scenes/Rex.unity" gives "Rex".
			return System.IO.Path.GetFileNameWithoutExtension(Scene);
		}
	}

	public IncrementalUpgrade IncrementalUpgrade
	{
		get
		{
			// Each read builds a new descriptor object.
			IncrementalUpgrade upgrade = new IncrementalUpgrade();

			upgrade.Type = IncrementalUpgradeType.Dino;
			upgrade.Name = Name;

			return upgrade;
		}
	}
}
