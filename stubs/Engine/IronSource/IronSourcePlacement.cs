// Stand-in for IronSourcePlacement (IronSource SDK, not available here).
public class IronSourcePlacement
{
    readonly string placementName, rewardName;
    readonly int rewardAmount;

    internal IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
    {
        this.placementName = placementName;
        this.rewardName = rewardName;
        this.rewardAmount = rewardAmount;
    }

    public string getPlacementName()
    {
        return placementName;
    }

    public string getRewardName()
    {
        return rewardName;
    }

    public int getRewardAmount()
    {
        return rewardAmount;
    }
}
