using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's register of enemies: every BriraroAiController adds itself while it is alive and
/// enabled. Alerts are spread from here, and the kill text is shown when one dies.
/// </summary>
public class BriraroAiManager : MonoBehaviour
{
    public static BriraroAiManager CURRENT;

    public List<BriraroAiController> controllers = new List<BriraroAiController>();

    /// <summary>
    /// The active enemy spawners of the level; each one lists itself here.
    /// </summary>
    public List<BriraroAiSpawner> spawners = new List<BriraroAiSpawner>();

    /// <summary>
    /// How many enemies may run at full detail at once (a level lowers it when many are up); the AI here has no lower
    /// detail, so the value is only held.
    /// </summary>
    public int MaxNumberOfHighQualityAI;

    /// <summary>
    /// Shown for a moment each time an enemy is killed; empty shows nothing.
    /// </summary>
    public string TextOnEnemyKill = string.Empty;

    private void Awake()
    {
        CURRENT = this;
    }

    private void OnDestroy()
    {
        if (CURRENT == this)
        {
            CURRENT = null;
        }
    }

    public void Register(BriraroAiController controller)
    {
        if (!controllers.Contains(controller))
        {
            controllers.Add(controller);
        }
    }

    public void Unregister(BriraroAiController controller)
    {
        controllers.Remove(controller);
    }

    public void OnEnemyKilled(BriraroAiController controller)
    {
        Unregister(controller);
        LevelSetup.CurrentGameKills++;
        SaveManager.Instance.SetValue("totalKills", (int)SaveManager.Instance.GetValue("totalKills", 0) + 1);
        if (!string.IsNullOrEmpty(TextOnEnemyKill))
        {
            TextManager.DisplayQuick(TextOnEnemyKill, 0.4f);
        }
    }

    /// <summary>
    /// Alerts every living enemy within radius of the position, as a shot or a noise there would.
    /// Each one hears it after a random delay between minDelay and maxDelay seconds.
    /// </summary>
    public void AlertInRadius(Vector3 position, float radius, float minDelay, float maxDelay)
    {
        for (int i = 0; i < controllers.Count; i++)
        {
            BriraroAiController controller = controllers[i];
            if (controller != null && !controller.IsDead && Vector3.Distance(controller.transform.position, position) <= radius)
            {
                controller.Alert(position, Random.Range(minDelay, Mathf.Max(minDelay, maxDelay)));
            }
        }
    }

    public bool AreAllSpawned()
    {
        spawners.RemoveAll(s => s == null);
        return spawners.Count == 0;
    }

    public void ClearSpawnersList()
    {
        spawners.Clear();
    }

    public int GetCurrentEnemyCount()
    {
        controllers.RemoveAll(c => c == null);
        return controllers.Count;
    }

    /// <summary>
    /// The living enemies and those still to come: each active spawner brings one more.
    /// </summary>
    public int GetEnemyCountWithSpawners()
    {
        spawners.RemoveAll(s => s == null);
        return GetCurrentEnemyCount() + spawners.FindAll(s => s.isActiveAndEnabled).Count;
    }

    public void KillAllEnemies()
    {
        BriraroAiController[] alive = controllers.ToArray();
        for (int i = 0; i < alive.Length; i++)
        {
            if (alive[i] != null)
            {
                alive[i].Kill();
            }
        }
    }
}
