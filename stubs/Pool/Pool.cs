// Stand-in for the object-pool plug-in (PoolManager, SpawnPool, PrefabPool): a pool object keeps, per
// prefab, the instances it made; Spawn reuses a despawned one (else instantiates the prefab), Despawn
// deactivates the instance and puts it back under the pool.
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
    public static readonly PoolTable Pools = new PoolTable();
}

public class PoolTable : Dictionary<string, SpawnPool>
{
    public SpawnPool Create(string poolName)
    {
        var pool = new GameObject(poolName).AddComponent<SpawnPool>();
        pool.poolName = poolName;
        this[poolName] = pool;
        return pool;
    }
}

public class PrefabPool
{
    public Transform prefab;
    public int preloadAmount = 1;
    internal readonly List<Transform> spawned = new List<Transform>();
    internal readonly List<Transform> despawned = new List<Transform>();

    public PrefabPool(Transform prefab) { this.prefab = prefab; }
}

public class SpawnPool : MonoBehaviour
{
    public string poolName;
    public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
    readonly List<PrefabPool> prefabPools = new List<PrefabPool>();
    bool keep;

    public bool dontDestroyOnLoad
    {
        get { return keep; }
        set { keep = value; if (value) DontDestroyOnLoad(gameObject); }
    }

    // Makes the pool's preloadAmount instances at once, inactive.
    public void CreatePrefabPool(PrefabPool pp)
    {
        prefabPools.Add(pp);
        prefabs[pp.prefab.name] = pp.prefab;
        for (int k = 0; k < pp.preloadAmount; k++)
        {
            Transform t = Make(pp);
            t.gameObject.SetActive(false);
            pp.despawned.Add(t);
        }
    }

    public Transform Spawn(Transform prefab)
    {
        PrefabPool pp = prefabPools.Find(p => p.prefab == prefab);
        if (pp == null) { pp = new PrefabPool(prefab) { preloadAmount = 0 }; CreatePrefabPool(pp); }
        pp.spawned.RemoveAll(x => x == null);
        pp.despawned.RemoveAll(x => x == null);
        Transform t;
        if (pp.despawned.Count > 0) { t = pp.despawned[0]; pp.despawned.RemoveAt(0); }
        else t = Make(pp);
        pp.spawned.Add(t);
        t.gameObject.SetActive(true);
        return t;
    }

    public void Despawn(Transform instance)
    {
        PrefabPool pp = prefabPools.Find(p => p.spawned.Contains(instance));
        if (pp == null) { Debug.LogWarning("SpawnPool " + poolName + ": " + instance.name + " was not spawned here"); return; }
        pp.spawned.Remove(instance);
        pp.despawned.Add(instance);
        instance.gameObject.SetActive(false);
        instance.SetParent(transform, false);
    }

    Transform Make(PrefabPool pp)
    {
        GameObject g = (GameObject)Instantiate(pp.prefab.gameObject);
        g.transform.SetParent(transform, false);
        return g.transform;
    }
}
