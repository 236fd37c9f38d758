/// <summary>
/// Cleared by LevelSetup before a level is loaded.
/// </summary>
public static class EnemyManager
{
    public static void ResetInstance()
    {
    }
}
