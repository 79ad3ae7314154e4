using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// Instances of one prefab, kept in a scene and handed out again instead of being created and destroyed.
// A pool that may not grow reuses its longest-used instance when all are out. Returned instances are hidden
// unless the pool keeps them visible; each user's callback runs when its instance comes back.
public class BoidPool
{
    private readonly GameObject m_prefab;
    private readonly Scene m_scene;
    private readonly int m_size;
    private readonly bool m_canGrow;
    private readonly bool m_hideInactive;
    private readonly Stack<GameObject> m_free = new Stack<GameObject>();
    private readonly List<GameObject> m_inUse = new List<GameObject>();
    private readonly Dictionary<GameObject, Action> m_onReturned = new Dictionary<GameObject, Action>();
    private int m_nextCheck;

    public BoidPool(GameObject prefab, int size, Scene scene, bool canGrow, bool hideInactive, bool prewarm)
    {
        m_prefab = prefab;
        m_size = size;
        m_scene = scene;
        m_canGrow = canGrow;
        m_hideInactive = hideInactive;
        // Prewarmed instances start inactive even when the pool keeps returned instances visible.
        for (int i = 0; prewarm && i < size; i++)
        {
            GameObject instance = Instantiate();
            instance.SetActive(false);
            m_free.Push(instance);
        }
    }

    private int Count
    {
        get { return m_free.Count + m_inUse.Count; }
    }

    private GameObject Instantiate()
    {
        GameObject instance = UnityEngine.Object.Instantiate(m_prefab);
        SceneManager.MoveGameObjectToScene(instance, m_scene);
        return instance;
    }

    public GameObject GetObject(Action onReturned)
    {
        GameObject instance;
        if (m_free.Count > 0)
        {
            instance = m_free.Pop();
        }
        else if (m_canGrow || Count < m_size)
        {
            instance = Instantiate();
        }
        else
        {
            // A full pool takes its oldest in-use instance, which is at index 0 because new ones
            // are appended. Return runs the previous owner's callback and pushes the instance onto
            // the free stack. Pop then takes that same instance back off the top.
            instance = m_inUse[0];
            Return(0);
            m_free.Pop();
        }
        // Reactivation is needed because free instances may have been hidden or prewarmed
        // inactive.
        instance.SetActive(true);
        m_inUse.Add(instance);
        m_onReturned[instance] = onReturned;
        return instance;
    }

    public void RemoveObject(GameObject instance)
    {
        // An instance not in use is ignored.
        int index = m_inUse.IndexOf(instance);
        if (index >= 0)
        {
            Return(index);
        }
    }

    // Checks the instances in use, a round at a time, and takes back those no longer kept; returns how many it checked.
    public int DisableOutOfRangeInstance(Func<GameObject, bool> keep)
    {
        int checkedCount = 0;
        // n is fixed at entry, so the result always equals the in-use count at the call.
        // m_nextCheck persists between calls, so each call resumes where the last stopped. Return
        // removes at m_nextCheck, and the next instance slides into that index, so the index only
        // advances when an instance is kept.
        for (int n = m_inUse.Count; checkedCount < n; checkedCount++)
        {
            if (m_nextCheck >= m_inUse.Count)
            {
                m_nextCheck = 0;
            }
            if (keep(m_inUse[m_nextCheck]))
            {
                m_nextCheck++;
            }
            else
            {
                Return(m_nextCheck);
            }
        }
        return checkedCount;
    }

    /// <summary>
    /// Destroys every instance, in use or free. Return callbacks are not run.
    /// </summary>
    public void Release()
    {
        foreach (GameObject instance in m_inUse)
        {
            UnityEngine.Object.Destroy(instance);
        }
        foreach (GameObject instance in m_free)
        {
            UnityEngine.Object.Destroy(instance);
        }
        m_inUse.Clear();
        m_free.Clear();
        m_onReturned.Clear();
    }

    private void Return(int index)
    {
        GameObject instance = m_inUse[index];
        m_inUse.RemoveAt(index);
        Action onReturned = m_onReturned[instance];
        // The callback is removed before it runs, so it may request a new instance.
        m_onReturned.Remove(instance);
        if (m_hideInactive)
        {
            // If not hidden, a returned instance stays visible where it was.
            instance.SetActive(false);
        }
        m_free.Push(instance);
        onReturned();
    }
}
