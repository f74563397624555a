/// <summary>
/// What a claimed gift gave; GiftManager.ClaimGift fills in the diamond amount.
/// </summary>
public class Gift
{
    public int HardCurrencyAmount;
}
