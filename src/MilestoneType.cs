/// <summary>
/// Kinds of milestone: TapTarget, DinoCapacity, Jobs and Dinos.
/// </summary>
public enum MilestoneType
{
	TapTarget,
	DinoCapacity,
	Jobs,
	Dinos
}
