using UnityEngine;

/// <summary>
/// A place that brings enemies into the level. While it is active it is listed among the level's
/// spawners in BriraroAiManager, so the level can count and tear down its spawners.
/// </summary>
public class BriraroAiSpawner : MonoBehaviour
{
    private void OnEnable()
    {
        Register();
    }

    private void Start()
    {
        Register();
    }

    private void Register()
    {
        if (BriraroAiManager.CURRENT != null && !BriraroAiManager.CURRENT.spawners.Contains(this))
        {
            BriraroAiManager.CURRENT.spawners.Add(this);
        }
    }

    private void OnDisable()
    {
        if (BriraroAiManager.CURRENT != null)
        {
            BriraroAiManager.CURRENT.spawners.Remove(this);
        }
    }
}
