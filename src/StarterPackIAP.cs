/// <summary>
/// The starter pack: diamonds plus a time warp and a multiplier, given at no diamond cost.
/// </summary>
public class StarterPackIAP
{
    public string ProductId;
    public int HardCurrency;
    public TimeWarpShopItem TimeWarp;
    public MultiplierShopItem Multiplier;
}
