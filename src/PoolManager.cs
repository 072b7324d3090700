/*
 * Keeps a list of spawned copies per prefab behind a lazy singleton. GetObject reuses the first
 * inactive copy, or instantiates a new one and records it. Callers release a copy by deactivating
 * it, and Create drops every list, so earlier copies are never handed out again.
 */
using System.Collections.Generic;
using UnityEngine;

//Reuses the released (inactive) copies of a prefab; a new level starts with empty pools
public class PoolManager
{
    private static PoolManager s_instance;

    private Dictionary<GameObject, List<GameObject>> m_pools = new Dictionary<GameObject, List<GameObject>>();

    public static PoolManager instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new PoolManager();
            }
            return s_instance;
        }
    }

    public void Create()
    {
        m_pools = new Dictionary<GameObject, List<GameObject>>();
    }

    public GameObject GetObject(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        List<GameObject> pool;
        if (!m_pools.TryGetValue(prefab, out pool))
        {
            pool = new List<GameObject>();
            m_pools.Add(prefab, pool);
        }

        foreach (GameObject pooled in pool)
        {
            // Destroyed copies compare equal to null in Unity and are skipped; active ones are
            // still in use.
            if (pooled != null && !pooled.activeSelf)
            {
                pooled.transform.position = position;
                pooled.transform.rotation = rotation;
                pooled.SetActive(true);
                return pooled;
            }
        }

        GameObject created = Object.Instantiate(prefab, position, rotation);
        pool.Add(created);
        return created;
    }
}
