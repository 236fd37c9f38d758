/// <summary>
/// "key".T(): the text of a localization key (see LocalizationAccessHelperExtensions.T).
/// </summary>
public static class LocalizationStringExtensions
{
    public static string T(this string key)
    {
        return LocalizationAccessHelperExtensions.T(key);
    }
}
