/// <summary>
/// Same as HardCurrencyPurchased, for diamonds from a gift or a mission reward.
/// </summary>
public class HardCurrencyGifted : HardCurrencyPurchased
{
}
