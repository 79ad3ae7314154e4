using System.Collections.Generic;
using System.Linq;

using Pelnevia.Downhill.Environment.Animals.Flocking.Behaviour;
using Pelnevia.Downhill.Environment.Animals.Flocking.Boids;

using UnityEngine;

/// <summary>
/// Manages the behaviour of boids inside a flock.
/// </summary>
public class Flock : ITrackSource
{
    /// <summary>
    /// Key 1 references the outer for-loop, the 
    /// corresponding key 2 dictionary references the inner for-loop.
    /// The values thus represent the product of joining boid(i) and boid(j).
    /// 
    /// Value: The distance between i and j.
    /// Should only be populated if the based flockBehaviour 
    /// requires FlockBehaviour.IsOtherBoidWithinRange()
    /// </summary>
    private Dictionary<int, Dictionary<int, float>> m_withinNeighbourRange;

    /// <summary>
    /// Key 1 references the outer for-loop, the 
    /// corresponding key 2 dictionary references the inner for-loop.
    /// The values thus represent the product of joining boid(i) and boid(j).
    /// 
    /// Value: The normalized direction from i to j.
    /// Should only be populated if the based flockBehaviour 
    /// requires FlockBehaviour.GetDistanceToBoidNormalized()
    /// </summary>
    private Dictionary<int, Dictionary<int, Vector3>> m_boidDistanceData;

    private List<SteeredAnimal> m_boids;
    private FlockBehaviour m_flockBehaviour;
    private BoidCollection m_boidPrefabCollection;

    /// <summary>
    /// The target position the flock boid handlers are steering towards and orbiting around.
    /// This position should be kept uniform when applyng flock behaviour.
    /// </summary>
    private Vector3 m_targetPosition;

    /// <summary>
    /// Whether the flock has a new target to steer towards.
    /// </summary>
    private bool m_hasUpdateFlockPosition;
    private int m_randomSeed;
    private bool m_flockSpawned;
    private Transform m_targetRoot;
    private int m_flockSize;

    private Flock() { }

    /// <summary>
    /// Sets all variables and allocates memory for data dictionaries.
    /// </summary>
    public Flock(Transform targetRoot, FlockBehaviour behaviour, BoidCollection prefabCollection)
    {
        m_flockBehaviour = behaviour;
        m_boidPrefabCollection = prefabCollection;
        m_targetRoot = targetRoot;
        m_flockSize = m_boidPrefabCollection.m_boidTypes.Sum(box => box.m_count);
        m_boids = new List<SteeredAnimal>(m_flockSize);
        m_randomSeed = Random.Range(int.MinValue, int.MaxValue);

        m_flockBehaviour.CacheBehaviourRequirements();

        PrepareFlockBoidHandlerMemory(m_flockSize);
    }
    public Vector3 Target
    {
        set
        {
            m_targetPosition = value;
            m_hasUpdateFlockPosition = true;
        }
    }

    public void ClearTarget()
    {
        m_hasUpdateFlockPosition = false;
    }
    public void SetActive(bool check, Alignment state)
    {
        if (m_flockSpawned == check)
            return;

        m_flockSpawned = check;
        if (m_flockSpawned)
        {
            RespawnBoids();
            foreach (var item in m_boids)
            {
                item.gameObject.SetActive(check);
                item.HandleProximity(state, true);
            }
        }
        else
        {
            DestroyBoids();
        }

    }
    public void ScatterBoids()
    {
        if (!m_flockSpawned)
            return;

        foreach (var item in m_boids)
        {
            item.Position = m_targetPosition + Random.insideUnitSphere;
        }
    }
    public List<Vector3> SelectTargets(List<Vector3> positions, bool useTargetAsOrigin)
    {
        var ret = new List<Vector3>();
        if (!m_flockSpawned)
            return ret;

        var tmp = new List<Vector3>(positions);
        tmp.Shuffle();

        for (int i = 0; i < m_boids.Count; i++)
        {
            Vector3 pos = tmp[i];
            ret.Add(pos);
            m_boids[i].SetHomePosition(pos, useTargetAsOrigin);
        }

        return ret;
    }

    public void NotifyStateChange(Alignment state)
    {
        if (!m_flockSpawned)
            return;

        foreach (var handler in m_boids)
            Scheduler.DelayedCall(() => handler.HandleProximity(state, false), Random.Range(0, 0.5f));
    }

    public bool IsClosed => m_hasUpdateFlockPosition;
    public Vector3 CenterPoint => m_targetPosition;
    public int PointCount => m_boids.Count;
    public bool ContainsProgress(int boidID, int otherBoidID, float range)
    {
        int a = boidID, b = otherBoidID;
        if (b < a)
        {
            int iTmp = b;
            b = a;
            a = iTmp;
        }
        else if (a == b)
            return false;

        return m_withinNeighbourRange[a][b] < range;
    }

    public Vector3 GetOffset(int boidID, int otherBoidID)
    {
        var neg = false;
        int a = boidID, b = otherBoidID;
        if (b < a)
        {
            int iTmp = b;
            b = a;
            a = iTmp;
            neg = true;
        }
        if (neg)
            return -m_boidDistanceData[a][b];

        return m_boidDistanceData[a][b];
    }

    public Vector3 GetTangent(int boidID) => throw new System.NotSupportedException();

    /// <summary>
    /// Returns the position of the <c>SteeredAnimal</c> at
    /// <c>boidID</c>.
    /// </summary>
    public Vector3 GetPoint(int boidID) => m_boids[boidID].Position;

    /// <summary>
    /// Returns the velocity of the <c>SteeredAnimal</c> at
    /// <c>boidID</c>.
    /// </summary>
    public Vector3 GetNormal(int boidID) => m_boids[boidID].Velocity;

    private void RespawnBoids()
    {
        m_boids.Clear();
        foreach (var box in m_boidPrefabCollection.m_boidTypes)
        {
            for (int i = 0; i < box.m_count; i++)
            {
                var boid = FlockManager.SpawnBoid(box.m_prefab);
                m_boids.Add(boid);
                boid.Position = m_targetPosition + Random.insideUnitSphere;
            }
        }
    }

    private void DestroyBoids()
    {
        foreach (var item in m_boids)
            FlockManager.DespawnBoid(item);

        m_boids.Clear();
    }

    public Bounds GetBounds(float additionalRange)
    {
        return new Bounds(m_targetPosition, Vector3.one * additionalRange);
    }
    public void Simulate()
    {
        CalculatePrecomputedValues();
        //Have to reset the random range, when applying behaviour in batches ;
        //because some random numbers are generated in batches...
        Random.InitState(m_randomSeed);
        m_flockBehaviour.AssignFlock(this);

        for (int boidID = 0; boidID < m_boids.Count; boidID++)
            UpdateMovement(boidID);

        //Reset for normal use
        Random.InitState(Time.frameCount);
    }

    /// <summary>
    /// Prepares containers for data and caching boundaries.
    /// These values are to be uniformly for all flock members and only need to be set once,
    /// thus this function be called even in <c>Start()</c> only.
    /// This only has to be called once.
    /// </summary>
    private void PrepareFlockBoidHandlerMemory(int flockSize)
    {
        if (m_flockBehaviour.m_requiresIsOtherBoidWithinRange)
            m_withinNeighbourRange = new Dictionary<int, Dictionary<int, float>>();

        if (m_flockBehaviour.m_requiresGetDistanceToBoidNormalized)
            m_boidDistanceData = new Dictionary<int, Dictionary<int, Vector3>>();

        for (int i = 0; i < flockSize; i++)
        {
            if (m_flockBehaviour.m_requiresIsOtherBoidWithinRange)
                m_withinNeighbourRange.Add(i, new Dictionary<int, float>());

            if (m_flockBehaviour.m_requiresGetDistanceToBoidNormalized)
                m_boidDistanceData.Add(i, new Dictionary<int, Vector3>());

            for (int j = i + 1; j < flockSize; j++)
            {
                if (m_flockBehaviour.m_requiresIsOtherBoidWithinRange)
                    m_withinNeighbourRange[i].Add(j, 1f);
                if (m_flockBehaviour.m_requiresGetDistanceToBoidNormalized)
                    m_boidDistanceData[i].Add(j, Vector3.left);
            }
        }
    }
    /// <summary>
    /// Caluclates all pre-computed values. This has to be done before each simulation step.
    /// </summary>
    private void CalculatePrecomputedValues()
    {
        if (!m_flockBehaviour.m_requiresGetDistanceToBoidNormalized
            && !m_flockBehaviour.m_requiresIsOtherBoidWithinRange)
        { return; }

        for (int i = 0; i < m_boids.Count; i++)
        {
            for (int j = i + 1; j < m_boids.Count; j++)
            {
                var distanceData = m_boids[j].transform.position - m_boids[i].transform.position;
                var distanceMagnitude = distanceData.magnitude;
                if (m_flockBehaviour.m_requiresIsOtherBoidWithinRange)
                    m_withinNeighbourRange[i][j] = distanceMagnitude;
                if (m_flockBehaviour.m_requiresGetDistanceToBoidNormalized)
                    m_boidDistanceData[i][j] = distanceData.normalized;
            }
        }
    }

    /// <summary>
    /// Updates the behaviour of a boid specified by index.
    /// </summary>
    private void UpdateMovement(int boidID)
    {
        var boid = m_boids[boidID];
        var velocity = boid.Velocity;
        //Get new direction
        velocity += m_flockBehaviour.CalculateSteering(boidID) * Scheduler.GetDeltaTime();
        velocity = AngleMath.Damp(velocity, m_flockBehaviour.Drag, Scheduler.GetDeltaTime());

        boid.Velocity = velocity;
        boid.Simulate();
    }
}
