/// <summary>
/// Physic settings menu item.
/// </summary>
public class APPPhysicSettings : APPSettings
{
    public APPPhysicSettings()
        : base("Physic Settings", "Physic")
    {
        PrepereButtons();
    }
}
