using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The level's shared knowledge for the enemy AI; here, the debug drawing of navigation paths.
/// </summary>
public class AIEnvironment : MonoBehaviourSingleton<AIEnvironment>
{
    public void DrawPath(NavMeshPath path, Color color)
    {
        for (int i = 1; i < path.corners.Length; i++)
        {
            Debug.DrawLine(path.corners[i - 1], path.corners[i], color);
        }
    }
}
