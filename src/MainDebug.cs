using UnityEngine;

/// <summary>
/// Debug switches: all levels open, the interface hidden, god mode from the start, analytics on.
/// </summary>
public static class MainDebug
{
    public static bool UnlockAllLevels;
    public static bool hideUI;
    public static bool defaultGodmode;
    public static bool AnalyticsActive;

    /// <summary>
    /// Marks a point in the scene view with three crossing lines of the given size.
    /// </summary>
    public static void DrawPoint(Vector3 position, Color color, float size, float duration)
    {
        Debug.DrawLine(position - Vector3.right * size, position + Vector3.right * size, color, duration);
        Debug.DrawLine(position - Vector3.up * size, position + Vector3.up * size, color, duration);
        Debug.DrawLine(position - Vector3.forward * size, position + Vector3.forward * size, color, duration);
    }
}
