// Stand-in for IronSourcePlacement (IronSource SDK, not available here).
public class IronSourcePlacement
{
}
