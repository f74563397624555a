using System;

/// <summary>
/// Daily diamond gift. SaveGame.NextGiftTime is when the next one is due; DateTime.MinValue makes
/// one due at once, DateTime.MaxValue (a new save's) means none was ever scheduled.
/// </summary>
public static class GiftManager
{
    const int HardCurrencyAmount = 10;
    static readonly TimeSpan Interval = TimeSpan.FromDays(1);

    public static bool HasGiftAvailable => DateTime.Now >= SaveManager.Current.NextGiftTime;

    /// <summary>
    /// A save that never had a gift scheduled gets its first one a day after this start.
    /// </summary>
    public static void Setup()
    {
        if (SaveManager.Current.NextGiftTime == DateTime.MaxValue)
        {
            SaveManager.Current.NextGiftTime = DateTime.Now + Interval;
            SaveManager.Save();
        }
    }

    public static Gift ClaimGift()
    {
        SaveManager.Current.HardCurrency += HardCurrencyAmount;
        SaveManager.Current.NextGiftTime = DateTime.Now + Interval;
        SaveManager.Save(immediate: true);
        return new Gift { HardCurrencyAmount = HardCurrencyAmount };
    }
}
