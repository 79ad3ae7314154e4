/*
 * Keeps one lazily created manager that holds every registered flock controller and one boid pool
 * per prefab, shared by all flocks and reference counted by the prefab's instance ID. Registering
 * creates a pool the first time a prefab appears, and unregistering releases and drops it once no
 * registered flock still counts on it. Each frame Update calls UpdateCulling on every flock but
 * passes true to only one, in turn, so the culling test is spread over frames.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Simple script to cull flocks if they are not seen by the player.
/// </summary>
class FlockManager : MonoBehaviour
{
    private static FlockManager s_instance;

    private List<FlockController> m_registeredFlocks;

    private int m_currentIndex;

    private Dictionary<int, BoidPool> m_pools;

    private Dictionary<int, int> m_refCountedPrefabs;

    /// <summary>
    /// Creates a host GameObject and runs Initialize on first access, so the static methods work
    /// without a manager placed in the scene.
    /// </summary>
    private static FlockManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                var go = new GameObject("FlockManager_Auto");
                s_instance = go.AddComponent<FlockManager>();
                s_instance.Initialize();
            }
            return s_instance;
        }
    }

    public static void Register(FlockController flockHandler)
    {
        Instance.RegisterFlock(flockHandler);
    }
    public static void Unregister(FlockController flockHandler)
    {
        Instance.DeregisterFlock(flockHandler);
    }
    public static SteeredAnimal SpawnBoid(GameObject go)
    {
        return Instance.CreateObjectFlockFromPool(go);
    }
    public static void DespawnBoid(SteeredAnimal boid) => Instance.DestroyObjectFlockFromPool(boid);

    void Initialize()
    {
        m_registeredFlocks = new List<FlockController>();
        m_pools = new Dictionary<int, BoidPool>();
        m_refCountedPrefabs = new Dictionary<int, int>();
    }

    void RegisterFlock(FlockController flockHandler)
    {
        m_registeredFlocks.Add(flockHandler);
        var prefabs = flockHandler.BoidGroups;
        foreach (var flocktype in prefabs)
        {
            // Keying by prefab instance ID lets two groups with the same prefab share one pool,
            // each adding one to its count.
            int id = flocktype.m_prefab.GetInstanceID();
            int refCount = 0;
            if (m_refCountedPrefabs.TryGetValue(id, out refCount))
            {
                m_refCountedPrefabs[id] = refCount + 1;
            }
            else
            {
                m_refCountedPrefabs.Add(id, 1);
            }
            BoidPool pool;
            if (!m_pools.TryGetValue(id, out pool))
            {
                // The pool is sized by the count of the group that first brings in the prefab;
                // later groups reuse it unchanged.
                pool = new BoidPool(flocktype.m_prefab, flocktype.m_count, gameObject.scene, true, true, true);
                m_pools.Add(id, pool);
            }
        }
    }

    void DeregisterFlock(FlockController flockHandler)
    {
        var prefabs = flockHandler.BoidGroups;
        foreach (var flocktype in prefabs)
        {
            int id = flocktype.m_prefab.GetInstanceID();
            if (m_refCountedPrefabs.TryGetValue(id, out int refCount))
            {
                refCount--;
                m_refCountedPrefabs[id] = refCount;
                // Example: two flocks share a prefab, count 2; the first deregister leaves 1 and
                // keeps the pool, the second reaches 0 and releases it.
                if (refCount < 1)
                {
                    m_pools[id].Release();
                    m_pools.Remove(id);
                }
            }
        }
        m_registeredFlocks.Remove(flockHandler);
    }

    SteeredAnimal CreateObjectFlockFromPool(GameObject go)
    {
        var prefabID = go.GetInstanceID();
        BoidPool pool = m_pools[prefabID];
        var boid = pool.GetObject(() => { }).GetComponent<SteeredAnimal>();

        // Step holds the prefab ID so DestroyObjectFlockFromPool can find the pool later; if no
        // pool matches, the boid is left as it is.
        boid.Step = prefabID;
        return boid;
    }

    void DestroyObjectFlockFromPool(SteeredAnimal boid)
    {
        BoidPool outVal = null;
        if (m_pools.TryGetValue(boid.Step, out outVal))
        {
            outVal.RemoveObject(boid.gameObject);
        }
    }

    void Update()
    {
        // The index wraps before the loop because flocks may have been removed; with 3 flocks the
        // culling check goes to 0, 1, 2, 0.
        if (m_currentIndex >= m_registeredFlocks.Count)
            m_currentIndex = 0;

        for (int i = 0; i < m_registeredFlocks.Count; i++)
            m_registeredFlocks[i].UpdateCulling(i == m_currentIndex);

        m_currentIndex++;
    }
}
