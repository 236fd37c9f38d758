/// <summary>
/// Controls settings menu item.
/// </summary>
public class APPControlsSettings : APPSettings
{
    public APPControlsSettings()
        : base("Controls Settings", "Controls")
    {
        PrepereButtons();
    }
}
