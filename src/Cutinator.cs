/// <summary>
/// Cleared by LevelSetup when a level starts.
/// </summary>
public static class Cutinator
{
    public static void Reset()
    {
    }
}
