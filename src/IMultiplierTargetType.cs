/// <summary>
/// Workplace multipliers name a building type.
/// </summary>
public static class IMultiplierTargetType
{
	public const IncrementalMultiplierTarget Building = IncrementalMultiplierTarget.Workplace;
}
