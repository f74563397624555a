/*
 * Static text helpers for UI labels. They build amount strings from a short number plus an inline
 * currency sprite tag. They also build per-second or per-period generation rates from localized
 * templates, and rough durations in minutes, hours or days.
 */
using System;
using UnityEngine;

public class GuiHelper
{
  /// <summary>
  /// Built lazily on first use, with one tag per currency value below IncrementalCurrency.Count.
  /// </summary>
  static string[] currencySprites;

  public static string FormatAmountShort(IncrementalAmount[] incrementalAmount)
  {
    // Only single-element arrays are formatted; any other length logs an error and returns "?".
    if (incrementalAmount.Length != 1)
    {
      Debug.LogError("Can't format multiple amount cost");
      return "?";
    }

    return FormatAmountShort(incrementalAmount[0]);
  }

  public static string FormatAmountShort(IncrementalAmount incrementalAmount)
  {
    return incrementalAmount.Amount.ToShortString() + " " + CurrencySprite(incrementalAmount.Currency);
  }

  public static string CurrencySprite(IncrementalCurrency Currency)
  {
    if (currencySprites == null)
    {
      // Index 2 becomes "<sprite=2>". Because the tag index is the enum's integer value, enum
      // order must match sprite order.
      currencySprites = new string[(int)IncrementalCurrency.Count];
      for (int i = 0; i < currencySprites.Length; i++)
      {
        currencySprites[i] = "<sprite=" + i + ">";
      }
    }

    return currencySprites[(int)Currency];
  }

  public static string FormatGeneration(IncrementalAmount amount, double generationPeriod)
  {
    // Periods that round above 1 show the amount per period, so 2.6 s shows "3". Otherwise the
    // amount is divided by the raw period: 10 over 0.5 s gives 20 per second, and 10 over 1.4 s
    // gives about 7.14.
    if (Math.Round(generationPeriod) > 1)
    {
      return I2.Loc.ScriptLocalization.AmountPerPeriodSeconds.Replace("{Amount}",
        FormatAmountShort(amount)).Replace("{Period}", Math.Round(generationPeriod).ToString());
    }
    else
    {
      // The per-second rate is assigned to amount.Amount before formatting.
      amount.Amount = amount.Amount.Value / generationPeriod;
      return I2.Loc.ScriptLocalization.AmountPerSecond.Replace("{Amount}", FormatAmountShort(amount));
    }
  }

  public static string FormatGenerationNoCurrency(IncrementalAmount amount, double generationPeriod)
  {
    if (Math.Round(generationPeriod) > 1)
    {
      return I2.Loc.ScriptLocalization.AmountPerPeriodSeconds.Replace("{Amount}", amount.Amount.ToShortString()).Replace("{Period}", Math.Round(generationPeriod).ToString());
    }
    else
    {
      amount.Amount = amount.Amount.Value / generationPeriod;
      return I2.Loc.ScriptLocalization.AmountPerSecond.Replace("{Amount}", amount.Amount.ToShortString());
    }
  }

  /// <summary>
  /// Chooses between two TextSources. The discrete one gets the amount and the rounded period; the
  /// continuous one gets the per-second amount. Only the chosen object is activated, and Apply runs
  /// after its values are set.
  /// </summary>
  public static void FormatGenerationNoCurrency(TextSource continuousText, TextSource discreteText, IncrementalAmount amount, double generationPeriod)
  {
    if (Math.Round(generationPeriod) > 1)
    {
      discreteText.SetBigNumShort("Amount", amount.Amount);
      discreteText.SetBigNum("Period", Math.Round(generationPeriod));

      discreteText.gameObject.SetActive(true);
      continuousText.gameObject.SetActive(false);

      discreteText.Apply();
      return;
    }
    else
    {
      amount.Amount = amount.Amount.Value / generationPeriod;
      continuousText.SetBigNumShort("Amount", amount.Amount);

      continuousText.gameObject.SetActive(true);
      discreteText.gameObject.SetActive(false);

      continuousText.Apply();
    }
  }

  public static string TimeToString(TimeSpan timeSpan)
  {
    // The thresholds sit at 1.5 units: 80 minutes shows "80" minutes, 30 hours shows "30" hours,
    // and 36 hours or more switches to days.
    if (timeSpan < TimeSpan.FromHours(1.5))
    {
      return I2.Loc.ScriptLocalization.TimeSpanMinutes.Replace("{N}", Math.Round(timeSpan.TotalMinutes).ToString());
    }
    else if (timeSpan < TimeSpan.FromDays(1.5))
    {
      return I2.Loc.ScriptLocalization.TimeSpanHours.Replace("{N}", Math.Round(timeSpan.TotalHours).ToString());
    }
    else
    {
      return I2.Loc.ScriptLocalization.TimeSpanDays.Replace("{N}", Math.Round(timeSpan.TotalDays).ToString());
    }
  }
}
