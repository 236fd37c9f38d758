using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The level's shared knowledge for the enemy AI: the camping points enabled in the level, and the debug drawing
/// of navigation paths.
/// </summary>
public class AIEnvironment : MonoBehaviourSingleton<AIEnvironment>
{
    private readonly List<BriraroAiCampingPoint> campingPoints = new List<BriraroAiCampingPoint>();

    public void RegisterCampingPoint(BriraroAiCampingPoint point)
    {
        if (!campingPoints.Contains(point))
        {
            campingPoints.Add(point);
        }
    }

    public void UnregisterCampingPoint(BriraroAiCampingPoint point)
    {
        campingPoints.Remove(point);
    }

    public void DrawPath(NavMeshPath path, Color color)
    {
        for (int i = 1; i < path.corners.Length; i++)
        {
            Debug.DrawLine(path.corners[i - 1], path.corners[i], color);
        }
    }
}
