/// <summary>
/// Two variation modes for an audio clip config: Random and Sequence.
/// </summary>
public enum AudioClipConfigVariationMode
{
	Random,
	Sequence
}
