/// <summary>
/// Graphics settings menu item.
/// </summary>
public class APPGraphicsSettings : APPSettings
{
    public APPGraphicsSettings()
        : base("Graphics Settings", "Graphics")
    {
        var txtQualityDesc = "APPGraphicsSettings.QualitySettings.01.QUALITY".T();
        var txtQuality = "APPGraphicsSettings.QualitySettingsLabel.02.QUALITY".T();

        AddEnumValue("QualitySettings", Settings.Instance.QualitySettings, txtQualityDesc, txtQuality);

        PrepereButtons();
    }
}
