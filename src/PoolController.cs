using UnityEngine;

/// <summary>
/// Hands out an instance of a prefab by its resource key: from the object pool when the pool is in
/// use and holds that prefab, otherwise a fresh copy.
/// </summary>
public static class PoolController
{
	public static GameObject Spawn(string key)
	{
		string name = key.Substring(key.LastIndexOf('/') + 1);
		if (GlobalConfig.usePool && System.Enum.IsDefined(typeof(GlobalPool.PrefabPoolType), name)) {
			return GlobalPool.objectWithKey(name);
		}
		// Not every prefab is among GlobalResources' preloaded assets; this loads it by path.
		return Object.Instantiate(Resources.Load(key, typeof(GameObject)) as GameObject);
	}
}
