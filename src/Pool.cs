using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// SmartPool's objects of one name: a despawned object waits inactive under root and is handed
/// out again before a new copy is made. Copies keep the prefab's name, so they find their pool.
/// </summary>
public class Pool
{
	public string poolName;
	public List<GameObject> spawned = new List<GameObject>();
	private List<GameObject> despawned = new List<GameObject>();
	private Transform root;

	public Pool(GameObject prefab, Transform root)
	{
		poolName = prefab.name;
		this.root = root;
	}

	public GameObject Spawn(GameObject prefab)
	{
		// Objects parked under a root that a scene unload destroyed are gone.
		despawned.RemoveAll(x => x == null);
		GameObject go;
		if (despawned.Count > 0)
		{
			go = despawned[despawned.Count - 1];
			despawned.RemoveAt(despawned.Count - 1);
		}
		else
		{
			go = Object.Instantiate(prefab);
			go.name = poolName;
		}
		go.transform.SetParent(null);
		go.SetActive(true);
		spawned.Add(go);
		return go;
	}

	public void Despawn(GameObject go)
	{
		// A second despawn of the same object must not park it twice.
		if (despawned.Contains(go))
			return;
		spawned.Remove(go);
		if (root == null)
			root = new GameObject(poolName).transform;
		go.SetActive(false);
		go.transform.SetParent(root);
		despawned.Add(go);
	}

	public void DespawnAll()
	{
		foreach (var go in spawned.ToArray())
			if (go != null)
				Despawn(go);
	}
}
