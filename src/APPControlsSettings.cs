/// <summary>
/// Controls settings menu item.
/// </summary>
public class APPControlsSettings : APPSettings
{
    public APPControlsSettings()
        : base("Controls Settings", "Controls")
    {
        var txtInvertMouseDesc = "APPControlsSettings.InvertMouse.01.INVERT_MOUSE".T();
        var txtInvertMouse = "APPControlsSettings.InvertMouseLabel.02.INVERT_MOUSE".T();

        AddBoolValue("InvertMouse", Settings.Instance.InvertMouse, txtInvertMouseDesc, txtInvertMouse);

        PrepereButtons();
    }
}
