using UnityEngine;

/// <summary>
/// A place that brings an enemy into the level: spawnDelay seconds after it is switched on it puts a copy of
/// enemyPrefab at its own position and facing, then switches itself off. While it waits it is listed among the
/// level's spawners in BriraroAiManager, so the level counts it as an enemy still to come.
/// </summary>
public class BriraroAiSpawner : MonoBehaviour
{
    public GameObject enemyPrefab;

    public float spawnDelay;

    /// <summary>
    /// Above 0 the spawner stays on: while fewer than this many enemies are alive in the level it brings in another
    /// one every spawnDelay seconds, the first spawnDelay seconds after there is room (an endless arena's waves).
    /// </summary>
    public int MaxEnemiesOnScene;

    private float enabledTime;

    private void OnEnable()
    {
        enabledTime = Time.time;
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

    private void Update()
    {
        if (MaxEnemiesOnScene > 0
            && (BriraroAiManager.CURRENT == null || BriraroAiManager.CURRENT.GetCurrentEnemyCount() >= MaxEnemiesOnScene))
        {
            enabledTime = Time.time;
            return;
        }
        if (Time.time - enabledTime < spawnDelay)
        {
            return;
        }
        if (enemyPrefab != null)
        {
            GameObject enemy = Instantiate(enemyPrefab, transform.position, transform.rotation);
            enemy.SetActive(true);
        }
        if (MaxEnemiesOnScene > 0)
        {
            enabledTime = Time.time;
            return;
        }
        enabled = false;
    }

    /// <summary>
    /// The enemies still to come turn and aim a quarter faster.
    /// </summary>
    public void MakeAllTemplatesHarder()
    {
        BriraroAiController template = enemyPrefab != null ? enemyPrefab.GetComponent<BriraroAiController>() : null;
        if (template != null)
        {
            template.LookSpeed *= 1.25f;
            template.BodyRotationSpeed *= 1.25f;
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
