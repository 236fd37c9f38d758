using System.Reflection;

/// <summary>
/// A gameplay modifier from GameData: its ID and the GameplayModifiers switch it turns on.
/// </summary>
public class ModInfo
{
    public FieldInfo Mod;
    public int ID;
}
