/*
 * Keeps one persistent SpawnPool that the static constructor fills with a preloaded prefab pool
 * for each PrefabPoolType before All. Objects are spawned from it by key or type and despawned
 * back into it.
 */
using System;
using UnityEngine;

public class GlobalPool : MonoBehaviour {
	public enum PrefabPoolType
	{
		goldText,
		gold,
		goldImage,
		miner,

		All,
	}

	static SpawnPool pool;

	static GlobalPool()
	{
		pool = PoolManager.Pools.Create("pool");
		pool.dontDestroyOnLoad = true;
		DontDestroyOnLoad(pool.gameObject);

		// Each enum name is the resource path suffix, for example Prefabs/gold; a missing prefab
		// is only logged and gets no pool.
		for (int i = 0; i < (int)PrefabPoolType.All; i++)
		{
			GameObject prefabObject = GlobalResources.resourceForKey("Prefabs/" + ((PrefabPoolType)i).ToString()) as GameObject;
			Transform prefab = prefabObject == null ? null : prefabObject.transform;
			if(prefab == null)
			{
				Debug.LogWarning("对象池对象未找到: " + ((PrefabPoolType)i).ToString());
			}
			else
			{
				var pp = new PrefabPool(prefab);
				pp.preloadAmount = 5;
				pool.CreatePrefabPool(pp);
			}
		}
	}

	/// <summary>
	/// The empty body exists so that calling it runs the static constructor and builds the pools
	/// early.
	/// </summary>
	public static void Init()
	{

	}

	public static GameObject objectWithKey(String key)
	{
		Transform prefab = pool.prefabs[key];
		Transform tran = pool.Spawn(prefab);
		if(tran.gameObject == null)
		{
			Debug.LogWarning("对象池加载空对象: " + key);
		}
		return tran.gameObject;
	}

	public static GameObject objectWithType(PrefabPoolType type)
	{
		var g = objectWithKey(type.ToString());

		switch (type)
		{
		case PrefabPoolType.gold:
			
			// Gold objects are reused, so color and scale are reset on every spawn.
			g.GetComponent<SpriteRenderer>().color = Color.white;
			
			g.transform.localScale = Vector3.one;

			break;
		}
		return g;
	}

	public static void objectDespawn(GameObject g)
	{
		pool.Despawn(g.transform);
	}
}
