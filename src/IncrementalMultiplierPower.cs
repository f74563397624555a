/// <summary>
/// Names the power a multiplier uses: None, DinoCount or DinoCountMinOne.
/// </summary>
public enum IncrementalMultiplierPower
{
	None,
	DinoCount,
	DinoCountMinOne
}
