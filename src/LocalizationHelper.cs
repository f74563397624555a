using TMPro;

public static class LocalizationHelper
{
    public static void LocalizeFont(TMP_Text text)
    {
        // English only here: the default font covers it, so there is nothing to swap.
    }
}
