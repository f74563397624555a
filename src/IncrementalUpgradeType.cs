/// <summary>
/// Lower values are preferred when the simulator compares equally good upgrades.
/// </summary>
public enum IncrementalUpgradeType
{
	Invalid = 0,
	None = 0,
	Building,
	Tech,
	Dino,
	Generic
}
