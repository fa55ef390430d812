// Stand-in for the PoolManager object-pool plug-in: named pools that hand out active copies of their prefabs.
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
    /// <summary>The pools by name.</summary>
    public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
}

/// <summary>The pools, indexed by pool name.</summary>
public class SpawnPoolsDict
{
    private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

    public SpawnPool this[string poolName]
    {
        get
        {
            SpawnPool pool;
            if (!pools.TryGetValue(poolName, out pool))
            {
                throw new KeyNotFoundException("PoolManager has no pool named \"" + poolName + "\".");
            }
            return pool;
        }
    }

    /// <summary>Makes an empty pool under the name, replacing any pool of that name.</summary>
    public SpawnPool Create(string poolName)
    {
        SpawnPool pool = new SpawnPool(poolName);
        pools[poolName] = pool;
        return pool;
    }
}

/// <summary>A pool of prefabs, known by name, that it copies on Spawn.</summary>
public class SpawnPool
{
    private readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    public SpawnPool(string poolName)
    {
        this.poolName = poolName;
    }

    public string poolName { get; private set; }

    /// <summary>Registers the prefab under its name.</summary>
    public void Add(GameObject prefab)
    {
        if (prefab == null) throw new System.ArgumentNullException("prefab");
        prefabs[prefab.name] = prefab;
    }

    /// <summary>An active copy of the prefab registered under the name, at pos and rot.</summary>
    public GameObject Spawn(string prefabName, Vector3 pos, Quaternion rot)
    {
        GameObject prefab;
        if (!prefabs.TryGetValue(prefabName, out prefab))
        {
            throw new KeyNotFoundException("Pool \"" + poolName + "\" has no prefab named \"" + prefabName + "\".");
        }
        return Spawn(prefab, pos, rot);
    }

    /// <summary>An active copy of the prefab at pos and rot.</summary>
    public GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
    {
        if (prefab == null)
        {
            throw new System.ArgumentNullException("prefab", "Pool \"" + poolName + "\" was asked to spawn a missing prefab.");
        }
        GameObject copy = Object.Instantiate(prefab, pos, rot) as GameObject;
        copy.SetActive(true);
        return copy;
    }

    /// <summary>Removes the spawned object after delay seconds.</summary>
    public void Despawn(GameObject instance, float delay)
    {
        Object.Destroy(instance, delay);
    }
}
