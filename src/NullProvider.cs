/// <summary>
/// Adds nothing to AdProvider; AdManager holds one until Start.
/// </summary>
public class NullProvider : AdProvider
{
}
