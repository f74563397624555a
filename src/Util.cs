using System;
using UnityEngine;

public static class Util
{
    public static bool IsLowPerformanceDevice => false;

    /// <summary>
    /// An iPhone with a notch: screens longer than 2.1 times their width.
    /// </summary>
    public static bool IsIPhoneX => Application.platform == RuntimePlatform.IPhonePlayer &&
        Mathf.Max(Screen.width, Screen.height) > 2.1f * Mathf.Min(Screen.width, Screen.height);

    public static float DeviceDiagonalSizeInInches()
    {
        return (float)Math.Sqrt((double)Screen.width * Screen.width + (double)Screen.height * Screen.height) / Screen.dpi;
    }
}
