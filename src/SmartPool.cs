/*
 * Keeps one pool per prefab name and sends every spawn and despawn through it, while the pools
 * themselves handle reuse. Each call looks up a pool by name, creates one on first use, then hands
 * the object to that pool. The position, rotation, parent and scale overloads only adjust the
 * returned object's transform afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SmartPool : MonoBehaviour
{

    private static SmartPool m_instance;

    private List<Pool> pools = new List<Pool>();

    public static SmartPool Instance
    {
        get
        {
            // Created on first access when no instance exists yet; AddComponent runs Awake, which
            // stores the same object again.
            return m_instance ?? (m_instance = new GameObject("SmartPool").AddComponent<SmartPool>());
        }
    }

    void Awake()
    {
        m_instance = this;
    }

    Pool FindTargetPool(GameObject prefab)
    {
        if (prefab == null)
        {
            throw new System.SystemException("Trying spawn NULL");
        }
        // Matching is by name only, so two prefabs sharing a name share one pool, and the first
        // match is used.
        return pools.FirstOrDefault(pool => pool.poolName == prefab.name);
    }

    public GameObject Spawn(GameObject prefab)
    {
        // The first spawn of a prefab name creates its pool; a null prefab throws in
        // FindTargetPool before any pool is added.
        var targetPool = (FindTargetPool(prefab) ?? AddPool(prefab));

        return targetPool.Spawn(prefab);
    }

    public bool IsSpawned(GameObject go)
    {
        return pools.Any(pool => pool.spawned.Contains(go));
    }

    public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        Transform t = Spawn(prefab).transform;
        t.position = position;
        t.rotation = rotation;
        return t.gameObject;
    }

    public GameObject Spawn(int ID, Vector3 position, Quaternion rotation)
    {
        // The prefab is loaded from Resources under "Items/" plus the name GameItems.DB_Core gives
        // for the ID; if nothing loads, the null reaches FindTargetPool and throws.
        Transform t = Spawn((GameObject)Resources.Load("Items/" + GameItems.DB_Core.IdToName(ID))).transform;
        t.position = position;
        t.rotation = rotation;
        return t.gameObject;
    }

    public GameObject Spawn(GameObject prefab, Transform parent, Vector3 localScale)
    {
        Transform t = Spawn(prefab).transform;
        t.SetParent(parent);
        t.localScale = localScale;
        return t.gameObject;
    }


    public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent, Vector3 localScale)
    {
        Transform t = Spawn(prefab, position, rotation).transform;
        t.SetParent(parent);
        t.localScale = localScale;
        return t.gameObject;
    }

    IEnumerator DespCor(GameObject go, float time)
    {
        yield return new WaitForSeconds(time);
        Despawn(go);
    }

    public void Despawn(GameObject go)
    {
        if (go == null)
        {
            Debug.LogError("TRY TO DESPAWN NULL");
            return;
        }
        var targetPool = (FindTargetPool(go) ?? AddPool(go));

        targetPool.Despawn(go);
    }

    public void Despawn(GameObject go, float time)
    {
        StartCoroutine(DespCor(go, time));
    }

    public void DespawnAll()
    {
        foreach (var pool in pools)
        {
            pool.DespawnAll();
        }
    }

    Pool AddPool(GameObject prefab)
    {
        var pool = new Pool(prefab, new GameObject(prefab.name).transform);
        pools.Add(pool);
        return pool;
    }

}
