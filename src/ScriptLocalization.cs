/*
 * Exposes localization terms as static string properties that fetch the translation on every read
 * instead of caching it.
 */
namespace I2.Loc
{
    /// <summary>
    /// Term class as I2 Localization generates it: one property per term read from code.
    /// </summary>
    public static class ScriptLocalization
    {
        /// <summary>
        /// Each property below passes a term string equal to its own name, so renaming a property
        /// leaves the looked-up term unchanged, while a typo in the string changes it.
        /// </summary>
        public static string Get(string Term, bool FixForRTL = true) => LocalizationManager.GetTranslation(Term);

        public static string SaveErrorMessage => Get("SaveErrorMessage");
        public static string AdBoostVideoUnavailable => Get("AdBoostVideoUnavailable");
        public static string AdBoostVideosNone => Get("AdBoostVideosNone");
        public static string AdBoostVideosLeftSingular => Get("AdBoostVideosLeftSingular");
        public static string AdBoostVideosLeft => Get("AdBoostVideosLeft");
        public static string NotificationAdBoostEnd => Get("NotificationAdBoostEnd");
        public static string NotificationDinosaur => Get("NotificationDinosaur");
        public static string MultiplierWorkplace => Get("MultiplierWorkplace");
        public static string MultiplierAutoTapsPerSecond => Get("MultiplierAutoTapsPerSecond");
        public static string MultiplierTaps => Get("MultiplierTaps");
        public static string MultiplierDinoTap => Get("MultiplierDinoTap");
        public static string AmountPerPeriodSeconds => Get("AmountPerPeriodSeconds");
        public static string AmountPerSecond => Get("AmountPerSecond");
        public static string TimeSpanMinutes => Get("TimeSpanMinutes");
        public static string TimeSpanHours => Get("TimeSpanHours");
        public static string TimeSpanDays => Get("TimeSpanDays");
        public static string Login => Get("Login");
        public static string Logout => Get("Logout");
    }
}
