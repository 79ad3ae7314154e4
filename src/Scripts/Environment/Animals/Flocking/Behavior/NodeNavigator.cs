/*
 * Moves a virtual position through a graph of idle and travel nodes. The constructor recalculates
 * node positions and indexes the nodes by ID. The MoveTo methods choose a target node and start a
 * timed straight-line move, while the SetTo methods jump there and call back immediately.
 * UpdateMovement must run every frame to advance the position; on arrival it reports the node's
 * alignment and runs the stored arrival callback. Multi-node paths are followed by chaining
 * callbacks, so each arrival starts the next leg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelnevia.Downhill.Environment.Animals.Flocking.Movement;
using UnityEngine;

public class NodeNavigator
{
    /// <summary>
    /// Runs once when a move or jump ends, or straight away when no target node could be found.
    /// </summary>
    public delegate void ArrivalCallback();
    /// <summary>
    /// Receives Alignment.IdleNode when the target is an idle node and Alignment.Unknown otherwise,
    /// each time a target is taken or reached.
    /// </summary>
    public delegate void StateChangedHandler(Alignment state);

    private List<IdleNode> cachedIdleNodes;
    private List<TravelNode> cachedTravelNodes;
    private Dictionary<int, BaseNode> cachedNodesByID;
    /// <summary>
    /// Set when a move starts, not when it ends, so during travel it names the destination.
    /// </summary>
    private int currentNodeID; // 0 means no node yet
    private Vector3 cachedPosition;
    private bool isMoving;
    private Vector3 moveStartPosition;
    private Vector3 moveDestinationPosition;
    private float moveStartTime;
    private float moveDuration;
    /// <summary>
    /// Only the value held when a move starts sets that move's duration. UpdateMovement overwrites
    /// it each frame, so a speed change takes effect on the next move.
    /// </summary>
    private float moveSpeed = 1.0f;
    private ArrivalCallback onReachedDestinationCallback;
    private StateChangedHandler onOwnedNodeChangedCallback;

    /// <summary>
    /// Being private, it keeps outside code from creating a navigator without nodes.
    /// </summary>
    private NodeNavigator() { } // Dummy

    /// <summary>
    /// Node lists are kept by reference. Dictionary.Add throws if any two nodes share an ID.
    /// </summary>
    public NodeNavigator(List<TravelNode> travelNodes, List<IdleNode> idleNodes, StateChangedHandler ownedNodeChangedCallback, float defaultMoveSpeed)
    {
        cachedIdleNodes = idleNodes;
        cachedTravelNodes = travelNodes;
        cachedNodesByID = new Dictionary<int, BaseNode>(idleNodes.Count + travelNodes.Count);
        onOwnedNodeChangedCallback = ownedNodeChangedCallback;
        moveSpeed = defaultMoveSpeed;
        onReachedDestinationCallback = null;

        for (int i = 0; i < idleNodes.Count; ++i)
        {
            IdleNode node = idleNodes[i];
            node.RecalculatePosition();
            cachedNodesByID.Add(node.ID, node);
        }


        for (int i = 0; i < travelNodes.Count; ++i)
        {
            TravelNode node = travelNodes[i];
            node.RecalculatePosition();
            cachedNodesByID.Add(node.ID, node);
        }
    }

    public BaseNode GetNode(int ID)
    {
        return cachedNodesByID[ID];
    }

    public Vector3 CurrentPosition { get { return cachedPosition; } }

    public int TravelNodeCount { get { return cachedTravelNodes.Count; } }
    public int IdleNodeCount { get { return cachedIdleNodes.Count; } }

    public List<Vector3> GetIdleSpots()
    {
        // Needs a current node: with currentNodeID still 0 the dictionary lookup throws. It
        // returns the idle node's own spot list, so changes made by the caller affect the node.
        var node = GetNode(currentNodeID);

        if (!node.IsIdleNode)
        {
            return new List<Vector3>();
        }

        return ((IdleNode)node).IdleSpots;
    }

    public float GetTriggerExtension()
    {
        // Travel nodes have no trigger extension, so they yield 0.
        var node = GetNode(currentNodeID);

        if (!node.IsIdleNode)
        {
            return 0.0f;
        }

        return ((IdleNode)node).TriggerExtension;
    }

    public void MoveToRandomNodes(int minDest, int maxDest, bool goToIdle, ArrivalCallback onReachedDestinationCallback)
    {
        LogMethodName();

        var path = CalculatePathToRandomNodes(minDest, maxDest, goToIdle);
        MoveToNodesSequentially(path, onReachedDestinationCallback);
    }

    /// <summary>
    /// Consumes the given list by removing its first node each leg. For [A, B, C] it moves to A
    /// with a callback that repeats this on [B, C], and only the arrival at C runs the caller's
    /// callback. An empty list starts nothing and never calls back.
    /// </summary>
    public void MoveToNodesSequentially(List<BaseNode> path, ArrivalCallback onReachedDestinationCallback)
    {
        LogMethodName();

        if (path.Count > 0)
        {
            var node = path[0];
            path.RemoveAt(0);

            if (path.Count > 0)
            {
                MoveToNode(node,
                () =>
                {
                    MoveToNodesSequentially(path, onReachedDestinationCallback);
                });
            }
            else
            {
                MoveToNode(node, onReachedDestinationCallback);
            }
        }
    }

    public void MoveToClosestTravelNode(ArrivalCallback onReachedDestinationCallback)
    {
        LogMethodName();
        // With updateMovement true, the candidates are limited to nodes connected to the current
        // one.
        MoveToNode(FindClosestTravelNode(updateMovement: true), onReachedDestinationCallback);
    }

    public void MoveToRandomTravelNode(ArrivalCallback onReachedDestinationCallback)
    {
        LogMethodName();
        MoveToNode(FindRandomTravelNode(updateMovement: true), onReachedDestinationCallback);
    }

    public void MoveToClosestIdleNode(ArrivalCallback onReachedDestinationCallback)
    {
        LogMethodName();
        var path = FindPathToClosestIdleNode();
        MoveToNodesSequentially(path, onReachedDestinationCallback);
    }

    public void MoveToRandomIdleNode(ArrivalCallback onReachedDestinationCallback)
    {
        LogMethodName();
        // Passing false allows any idle node, connected or not.
        MoveToNode(FindRandomIdleNode(updateMovement: false), onReachedDestinationCallback);
    }

    public void MoveToNode(int nodeID, ArrivalCallback onReachedDestinationCallback)
    {
        LogMethodName();
        MoveToNode(GetNode(nodeID), onReachedDestinationCallback);
    }

    /// <summary>
    /// Duration is distance over moveSpeed, so 10 units at speed 2 takes 5 s. A zero distance makes
    /// progress infinite or NaN, neither of which is below 1, so the move ends on the next
    /// UpdateMovement. A new move replaces any pending arrival callback, which then never runs.
    /// </summary>
    private void MoveToNode(BaseNode node, ArrivalCallback onReachedDestinationCallback)
    {
        // With no node found, the navigator stops and calls back at once instead of waiting for
        // UpdateMovement.
        if (node == null)
        {
            isMoving = false;
            onOwnedNodeChangedCallback(Alignment.Unknown);
            onReachedDestinationCallback();
            return;
        }

        isMoving = true;
        moveStartPosition = cachedPosition;
        moveDestinationPosition = node.position;
        moveStartTime = Time.time;
        moveDuration = Vector3.Magnitude(moveDestinationPosition - moveStartPosition) / moveSpeed;

        currentNodeID = node.ID;
        onOwnedNodeChangedCallback((node is IdleNode) ? Alignment.IdleNode : Alignment.Unknown);

        this.onReachedDestinationCallback = onReachedDestinationCallback;
    }

    public void SetToClosestIdleNode(ArrivalCallback onReachedDestinationCallback)
    {
        LogMethodName();
        SetToNode(FindClosestIdleNode(updateMovement: false), onReachedDestinationCallback);
    }

    public void SetToRandomIdleNode(ArrivalCallback onReachedDestinationCallback)
    {
        LogMethodName();
        SetToNode(FindRandomIdleNode(updateMovement:false), onReachedDestinationCallback);
    }

    public void SetToRandomNode(ArrivalCallback onReachedDestinationCallback)
    {
        LogMethodName();
        SetToNode(FindRandomNode(updateMovement:false), onReachedDestinationCallback);
    }

    public void SetToNode(int nodeID, ArrivalCallback onReachedDestinationCallback)
    {
        LogMethodName();
        SetToNode(GetNode(nodeID), onReachedDestinationCallback);
    }

    /// <summary>
    /// Jumps to the node with no travel time and runs the callback before returning.
    /// </summary>
    private void SetToNode(BaseNode node, ArrivalCallback onReachedDestinationCallback)
    {
        isMoving = false;

        if (node == null)
        {
            onOwnedNodeChangedCallback(Alignment.Unknown);
            onReachedDestinationCallback();
            this.onReachedDestinationCallback = null;
            return;
        }

        cachedPosition = node.position;
        currentNodeID = node.ID;
        onOwnedNodeChangedCallback((node is IdleNode) ? Alignment.IdleNode : Alignment.Unknown);
        onReachedDestinationCallback();
        this.onReachedDestinationCallback = null;
    }

    // Always call UpdateMovement in Update in order for movement to work
    public void UpdateMovement(float travelSpeed)
    {
        if (isMoving)
        {
            moveSpeed = travelSpeed;

            // Elapsed time over duration: 2.5 s into a 5 s move puts the position halfway.
            float progress = (Time.time - moveStartTime) / moveDuration;

            if (progress < 1)
            {
                cachedPosition = Vector3.Lerp(moveStartPosition, moveDestinationPosition, progress);
            }
            else
            {
                cachedPosition = moveDestinationPosition;
                // isMoving is cleared and the alignment reported before the callback, so a
                // callback that starts the next leg sets up its own move.
                isMoving = false;

                Alignment state = (GetNode(currentNodeID).IsIdleNode) ? Alignment.IdleNode : Alignment.Unknown;
                onOwnedNodeChangedCallback(state);
                onReachedDestinationCallback();
            }
        }
    }

    /// <summary>
    /// Follows only the first connection of each node, so the result is the first idle node along
    /// that chain, not the nearest by distance. If the current node is already idle, the path is
    /// just that node. Reaching a node already on the path throws, and a node without connections
    /// throws on the [0] index.
    /// </summary>
    private List<BaseNode> FindPathToClosestIdleNode()
    {
        List<BaseNode> queue = new List<BaseNode>();
        BaseNode node = GetNode(currentNodeID);

        // Follow the first connection until an idle node is reached or the path loops
        while (!node.IsIdleNode)
        {
            node = node.GetConnectedNodes()[0];

            if (queue.Contains(node))
            {
                break;
            }

            queue.Add(node);
        }

        if (!node.IsIdleNode)
        {
            throw new System.Exception("Could not find path to an IdleNode found!");
        }

        queue.Add(node);
        return queue;
    }

    // These methods are used to move flocks on their own by choosing nodes at random
    private List<BaseNode> CalculatePathToRandomNodes(int minAmount, bool goToIdle) 
    {
        return CalculatePathToRandomNodes(minAmount, minAmount, goToIdle);
    }

    private List<BaseNode> CalculatePathToRandomNodes(int minAmount, int maxAmount, bool goToIdle)
    {
        BaseNode curNode = cachedNodesByID[currentNodeID];
        List<BaseNode> nodes = new List<BaseNode>();

        // Choose the amount of nodes we're gonna travel through, 
        // (* deduct 1 from the amount if we're gonna go to an idle node at the end)
        int amount = UnityEngine.Random.Range(Mathf.Min(minAmount, maxAmount), maxAmount + 1) - (goToIdle ? 1 : 0);   

        BaseNode nxtNode = null;

        // Find all the nodes we need
        if (amount > 0)
        {
            do
            {
                // A random walk that never revisits a node already in the path and never picks the
                // starting node. A dead end stops it early, giving a shorter path.
                nxtNode = FindRandomNode(curNode.GetConnectedNodes(), (node) => { return !nodes.Contains(node); });

                if (nxtNode == null)
                    break;

                curNode = nxtNode;
                nodes.Add(nxtNode);
            }
            while (nodes.Count < amount);
        }

        // Find a connected idle node and add it to the path as well
        if (goToIdle)
        {   
            // Find a connected random idle node ONLY                
            nxtNode = FindRandomNode(curNode.GetConnectedNodes(), (node) => { return node.IsIdleNode; });

            if (nxtNode == null)
            {   
                // Pick a random idle node
                Debug.LogError("No connected idleNode -> chosing random idleNode");
                nxtNode = FindRandomNode(cachedIdleNodes, (node) => { return true; });
            }

            nodes.Add(nxtNode);
        }

        return nodes;
    }    

    private BaseNode FindRandomNode(bool updateMovement) 
    {
        // A coin flip between idle and travel nodes. If the chosen kind yields nothing, the result
        // is null rather than a node of the other kind.
        return UnityEngine.Random.Range(0, 2) == 0 && cachedIdleNodes.Count > 0 ? (BaseNode)FindRandomIdleNode(updateMovement) : FindRandomTravelNode(updateMovement);
    }

    private IdleNode FindRandomIdleNode(bool updateMovement)
    {
        return (IdleNode)FindRandomNode(cachedIdleNodes,
        (node) =>
        {
            return (!updateMovement || IsConnectedToCurrentNode(node));
        });
    }

    private TravelNode FindRandomTravelNode(bool updateMovement) 
    {
        return (TravelNode)FindRandomNode(cachedTravelNodes, 
        (node) => 
        { 
            return (!updateMovement || IsConnectedToCurrentNode(node));
        });
    }

    // Finds a random node in a collection
    private BaseNode FindRandomNode<T>(IEnumerable<T> nodes, Func<T, bool> predicate) where T : BaseNode
    {
        // The current node is always excluded. The filter is lazy, so Count and Skip each run the
        // predicate over the list again, and Random.Range's exclusive upper bound keeps the skip
        // within range.
        nodes = nodes.Where((node) => 
        { 
            return predicate(node) && node.ID != currentNodeID;
        });

        int amount = nodes.Count();

        if (amount < 1)
        {
            return null;
        }

        return nodes.Skip(UnityEngine.Random.Range(0, amount)).First();
    }

    private IdleNode FindClosestIdleNode(bool updateMovement)
    {
        return (IdleNode)FindClosest((node) => { return node.ID != currentNodeID && (!updateMovement || IsConnectedToCurrentNode(node)); }, 
            cachedIdleNodes);
    }

    private TravelNode FindClosestTravelNode(bool updateMovement)
    {
        return (TravelNode)FindClosest((node) => { return node.ID != currentNodeID && (!updateMovement || IsConnectedToCurrentNode(node)); }, 
            cachedTravelNodes);
    }

    // Finds the closest node inside of a collection
    private BaseNode FindClosest<T>(Func<T, bool> check, IEnumerable<T> collection) where T : BaseNode
    {
        collection = collection.Where(check);

        if (collection.Count() < 1)
        {
            return null;
        }

        // Distance is measured from cachedPosition, which may be mid-move. OrderBy is stable, so
        // equal distances keep list order.
        return (BaseNode)collection.OrderBy(node => Vector3.SqrMagnitude(node.position - cachedPosition))
                           .First();
    } 

    private bool IsConnectedToCurrentNode(BaseNode node)
    {
        // Before any node is set, every node counts as connected.
        if (currentNodeID == 0)
            return true;

        // List.Contains compares by reference here, because BaseNode's Equals(a, b) belongs to its
        // IEqualityComparer and does not override object equality.
        return cachedNodesByID[currentNodeID].GetConnectedNodes().Contains(node);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private void LogMethodName([System.Runtime.CompilerServices.CallerMemberName]string name = "")
    {
    }
}
