/// <summary>
/// Panel flags: Full sets every bit, Hud only the lowest one.
/// </summary>
[System.Flags]
public enum PanelMask
{
	None = 0,
	Hud = 1,
	Full = ~0
}
