// Stands in for the GameObject pool extensions (CreatePool, Spawn, Recycle): clones of a prefab kept per prefab and reused.
using System.Collections.Generic;
using UnityEngine;

public static class PoolExtensions
{
	static readonly Dictionary<GameObject, List<GameObject>> s_Recycled = new Dictionary<GameObject, List<GameObject>>();
	static readonly Dictionary<GameObject, GameObject> s_PrefabOf = new Dictionary<GameObject, GameObject>();

	/// <summary>Makes initialSize inactive clones ready for Spawn.</summary>
	public static void CreatePool(this GameObject prefab, int initialSize)
	{
		List<GameObject> recycled = Recycled(prefab);
		for (int i = 0; i < initialSize; ++i)
		{
			GameObject instance = Object.Instantiate(prefab);
			instance.SetActive(false);
			s_PrefabOf[instance] = prefab;
			recycled.Add(instance);
		}
	}

	/// <summary>Spawns at the prefab's position.</summary>
	public static GameObject Spawn(this GameObject prefab)
	{
		return Spawn(prefab, prefab.transform.position);
	}

	/// <summary>Reuses a recycled clone or makes a new one, places it at the world position and activates it.</summary>
	public static GameObject Spawn(this GameObject prefab, Vector3 position)
	{
		List<GameObject> recycled = Recycled(prefab);
		GameObject instance;
		if (recycled.Count > 0)
		{
			instance = recycled[recycled.Count - 1];
			recycled.RemoveAt(recycled.Count - 1);
		}
		else
		{
			instance = Object.Instantiate(prefab);
			s_PrefabOf[instance] = prefab;
		}
		instance.transform.position = position;
		instance.SetActive(true);
		return instance;
	}

	/// <summary>Deactivates a spawned clone and keeps it for its prefab.</summary>
	public static void Recycle(this GameObject instance)
	{
		instance.SetActive(false);
		List<GameObject> recycled = Recycled(s_PrefabOf[instance]);
		if (!recycled.Contains(instance))
			recycled.Add(instance);
	}

	static List<GameObject> Recycled(GameObject prefab)
	{
		List<GameObject> recycled;
		if (!s_Recycled.TryGetValue(prefab, out recycled))
		{
			recycled = new List<GameObject>();
			s_Recycled[prefab] = recycled;
		}
		return recycled;
	}

	internal static void Clear()
	{
		s_Recycled.Clear();
		s_PrefabOf.Clear();
	}
}
