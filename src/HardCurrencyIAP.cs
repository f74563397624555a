/// <summary>
/// A diamond pack sold in the store.
/// </summary>
public class HardCurrencyIAP
{
    public string ProductId;
    public string ReferenceName;
    public int Amount;
}
