/// <summary>
/// The languages the game's texts can be shown in.
/// </summary>
public static class LocalizationLanguageSelector
{
    public enum AvailableLanguage
    {
        ENG,
        DEU
    }
}
