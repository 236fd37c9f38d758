using System.Collections.Generic;

/// <summary>
/// Short forms of the LocalizationManager lookups. T is a plain method here so that files with
/// "using static LocalizationAccessHelperExtensions" can call T("key"); the "key".T() form is in
/// LocalizationStringExtensions.
/// </summary>
public static class LocalizationAccessHelperExtensions
{
    public static string T(string key)
    {
        return LocalizationManager.Instance.GetLocalized(key);
    }

    public static List<string> ListT(this string key)
    {
        return LocalizationManager.Instance.GetLocalizedList(key);
    }
}
