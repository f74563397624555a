/// <summary>
/// What a multiplier applies to; IMultiplierTargetType.Building is this Workplace value.
/// </summary>
public enum IncrementalMultiplierTarget
{
	Workplace,
	AutoTapsPerSecond,
	Taps,
	AutoTapsPerSecondMultiplier
}
