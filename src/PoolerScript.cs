using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object pool: GetObject hands out an inactive instance made earlier from the same prefab, or a new
/// one; an instance goes back to the pool by deactivating itself.
/// </summary>
public class PoolerScript : MonoBehaviour
{
    public static PoolerScript Instance;

    private readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

    private void Awake()
    {
        Instance = this;
    }

    public GameObject GetObject(GameObject prefab)
    {
        List<GameObject> pool;
        if (!pools.TryGetValue(prefab, out pool))
        {
            pool = new List<GameObject>();
            pools.Add(prefab, pool);
        }

        pool.RemoveAll(pooled => pooled == null);
        for (int i = 0; i < pool.Count; i++)
        {
            if (!pool[i].activeSelf)
            {
                pool[i].SetActive(true);
                return pool[i];
            }
        }

        GameObject instance = Instantiate(prefab, transform);
        instance.SetActive(true);
        pool.Add(instance);
        return instance;
    }
}
