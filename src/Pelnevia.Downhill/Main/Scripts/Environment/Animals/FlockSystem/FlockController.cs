using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using Pelnevia.Downhill.Environment.Animals.Flocking.Boids;
using Pelnevia.Downhill.Environment.Animals.Flocking.Behaviour;
using Pelnevia.Downhill.Environment.Animals.Flocking.Movement;
using Pelnevia.Framework.Audio;

using UnityEngine;

/// <summary>
/// Key class for running flock systems ingame.
/// </summary>
public class FlockController : MonoBehaviour
{
    private static readonly float s_fccdBuffer = 10f;

    /// <summary>
    /// BaseFlock Behaviors. Heart of this system.
    /// Determines the flocks structure and appearance.
    /// </summary>
    [SerializeField] private FlockBehaviour m_flockBehaviour;

    /// <summary>
    /// Holds an instance of a prefab and how many instances of it should be spawned.
    /// </summary>
    [SerializeField] private BoidCollection m_boidPrefabs;

    [Header("Start Position")]
    /// <summary>
    /// Determines where to start the init node the flock travels towards.
    /// </summary>
    [SerializeField] private StartPositionMode m_startPositionBehaviour;

    /// <summary>
    /// Determine the start node of the flock.
    /// </summary>
    [SerializeField] private int m_startNodeID;

    [Header("Waiting times at nodes")]

    /// <summary> [min, max] </summary>
    [SerializeField] private float m_minIdleNodeDuration = 5;

    /// <summary> [min, max] </summary>
    [SerializeField] private float m_maxIdleNodeDuration = 20;

    /// <summary> [min, max] </summary>
    [SerializeField] private float m_minTravelNodeWaitDuration = 0;

    /// <summary> [min, max] </summary>
    [SerializeField] private float m_maxTravelNodeWaitDuration = 10;

    [Header("Waiting times at nodes")]
    /// <summary>
    /// Maximum distance between 2 connected nodes - used for debug reasons.
    /// </summary>
    [SerializeField] private float m_maxNodeConnectionDistance = 20;

    /// <summary>
    /// Maximum slope allowed when connecting nodes in play mode.
    /// </summary>
    [SerializeField] private float m_maxNodeConnectionSlope = 0.5f;

    /// <summary>
    /// Determines the connection between travel nodes in the editor.
    /// </summary>
    [SerializeField] private LayerMask m_nodeConnectionCollisionMask;

    [Header("Flock Travel Options")]
    /// <summary> [min, max] </summary>
    [SerializeField] private int m_minTravelNodes = 4;

    /// <summary> [min, max] </summary>
    [SerializeField] private int m_maxTravelNodes = 8;

    /// <summary> The flocks movement speed in TravelState. </summary>
    [SerializeField] private float m_flockTravelSpeed = 5f;

    [Header("Flock Culling Options")]

    /// <summary>
    /// Symetrical BoundingBox around current Flock position.
    /// </summary>
    [SerializeField, Tooltip("Symetrical BoundingBox around current Flock position.")]
    private float m_boundingBoxSize = 25;

    /// <summary>
    /// Visual culling distance - Only applied to IdleNodeState, since in Travel State the 
    /// looking direction is predetermend it can use a smaller value.
    /// This is accounted for by the minIdleNodeDuration.
    /// </summary>
    [SerializeField] private float m_cullingDistance = 100f;

    [SerializeField] private AudioClipGroup m_triggerSound;
    [Header("Trigger Options - enabling Player interaction")]
    [SerializeField] private bool m_enableIdleNodeTrigger = true;
    [SerializeField] private float m_idleNodeTriggerExpansion = 3;

    [Header("Nodes - Edit in Scene view!")]

    /// <summary>
    /// Stationary destination points of flock. In Editormode the nodes are connected automatically,
    /// in Playmode the connections need to be calculated using <see cref="RebuildNodeConnections"/>.
    /// </summary>
    [SerializeField] private List<IdleNode> m_idleNodes = new List<IdleNode>();

    /// <summary>
    /// Determines travel paths between idle nodes.
    /// </summary>
    [SerializeField] private List<TravelNode> m_travelNodes = new List<TravelNode>();

    //Models

    private Alignment m_currentState;
    private Flock m_flockComps;
    private NodeNavigator m_flockActor;
    private Bounds m_flockBoundsCache;


    //PlayerView overlap

    public bool IsFlockCulled { get; private set; }
    private SphereTrigger m_playerTrigger;


    public List<BoidGroup> BoidGroups => m_boidPrefabs.m_boidTypes;

    void Start()
    {
        IsFlockCulled = true;
        m_flockComps = new Flock(transform, m_flockBehaviour, m_boidPrefabs);
        m_flockActor = new NodeNavigator(m_travelNodes, m_idleNodes, OnStateChange, m_flockTravelSpeed);
        RebuildNodeConnections();
        if (m_startPositionBehaviour == StartPositionMode.RandomIdleNode)
        {
            m_flockActor.SetToRandomNode(OnActionFinished);
        }
        else
        {
            m_flockActor.SetToNode(m_startNodeID, OnActionFinished);
        }

        WriteDebug();
    }

    #region ACTOR Manager requisites

    private void OnEnable() => FlockManager.Register(this);
    private void OnDisable()
    {
        FlockManager.Unregister(this);
        if (m_playerTrigger != null)
            Destroy(m_playerTrigger);
    }

    public void UpdateCulling(bool check)
    {
        if (check)
        {
            m_flockBoundsCache = m_flockComps.GetBounds(m_boundingBoxSize + (IsFlockCulled ? 0 : s_fccdBuffer));
            SetCulled(!ScreenManager.CurrentScreen.IsBoundsInFrustum(m_flockBoundsCache, m_cullingDistance));
        }
        if (check || !IsFlockCulled)
        {
            m_flockActor.UpdateMovement(m_flockTravelSpeed);
            m_flockComps.Target = m_flockActor.CurrentPosition;
        }
        //These are DANGEROUS, since some flock state processes get skipped by this check
        //Boids dont turn to their targets !
        if (!IsFlockCulled)
            m_flockComps.Simulate();
    }

    private void SetCulled(bool check)
    {
        if (check != IsFlockCulled)
        {
            IsFlockCulled = check;
            if (!IsFlockCulled)
            {
                m_flockComps.SetActive(true, m_currentState);
                //stupid hardcode apparently necessary
                if (m_currentState == Alignment.IdleNode)
                {
                    var nodes = m_flockComps.SelectTargets(m_flockActor.GetIdleSpots(), true);
                    CenterTriggerOnPositionList(nodes, m_idleNodeTriggerExpansion + m_flockActor.GetTriggerExtension());

                }
                m_flockComps.ScatterBoids();
            }
            else
                m_flockComps.SetActive(false, m_currentState);

        }
    }

    #endregion

    private void UpdateFlockMovement()
    {
        if (m_currentState == Alignment.IdleNode || m_idleNodes.Count < 1)
        {
            m_flockActor.MoveToRandomNodes(m_minTravelNodes, m_maxTravelNodes, false, OnActionFinished);
        }
        else
        {
            m_flockActor.MoveToClosestIdleNode(OnActionFinished);
        }
        WriteDebug();
    }

    private void OnStateChange(Alignment state)
    {
        m_currentState = state;
        if (state == Alignment.IdleNode && !IsFlockCulled)
        {
            var list = m_flockComps.SelectTargets(m_flockActor.GetIdleSpots(), false);
            CenterTriggerOnPositionList(list, m_flockActor.GetTriggerExtension());
        }
        m_flockComps.NotifyStateChange(state);
        WriteDebug();
    }

    #region TRIGGER-COLLISION

    private void CenterTriggerOnPositionList(List<Vector3> positions, float boundingSizeMargin)
    {
        if (!m_enableIdleNodeTrigger)
            return;
        Bounds encapsulatingBoundingBox = ComputeTriggerBounds(positions, boundingSizeMargin);

        if (m_playerTrigger == null)
        {
            GameObject tmp = new GameObject("flockTrigger_" + gameObject.name);
            m_playerTrigger = tmp.AddComponent<SphereTrigger>();
        }
        m_playerTrigger.Activate(encapsulatingBoundingBox.center, encapsulatingBoundingBox.extents.magnitude, OnTriggerFlock);
    }

    public Bounds ComputeTriggerBounds(List<Vector3> positions, float boundingSizeMargin)
    {
        if (positions.Count > 0)
        {
            Bounds boundingBox = new Bounds(positions[0], Vector3.one);
            for (int i = 0; i < positions.Count; i++)
                boundingBox.Encapsulate(positions[i]);

            boundingBox.Expand(m_idleNodeTriggerExpansion + boundingSizeMargin);
            return boundingBox;
        }
        return default;
    }
    #endregion

    private void OnActionFinished()
    {
        float wait = m_currentState == Alignment.IdleNode ? NextIdleWaitTime : NextTravleWaitTime;
        Scheduler.DelayedCall(UpdateFlockMovement, wait);
        WriteDebug();
    }

    private void OnTriggerFlock()
    {
        if (m_triggerSound != null)
            AudioPlayer.Play(m_triggerSound, 1f, m_playerTrigger.transform);
        UpdateFlockMovement();
    }


    //-RANDOM TIMES

    private float NextIdleWaitTime => Random.Range(m_minIdleNodeDuration, m_maxIdleNodeDuration);
    private float NextTravleWaitTime => Random.Range(m_minTravelNodeWaitDuration, m_maxTravelNodeWaitDuration);


    public void RebuildNodeConnections()
    {
        if (Application.isPlaying)
            CalculateNodeConnectionsRuntime();
        else
            CalculateNodeConnectionsEditor();
    }
    private void CalculateNodeConnectionsRuntime()
    {
        var nodes = new List<BaseNode>(m_travelNodes.Count + m_idleNodes.Count);
        nodes.AddRange(m_travelNodes);
        nodes.AddRange(m_idleNodes);


        for (int i = 0; i < nodes.Count; i++)
        {
            nodes[i].ResolveConnections(
                nodeID =>
                    nodes.Find(n => n.ID == nodeID)
             );
        }
    }
    private void CalculateNodeConnectionsEditor()
    {
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void WriteDebug([CallerMemberName] string method = "")
    {
    }
}
