/// <summary>
/// Where a flock starts: a random node, or the node set by its start node ID
/// </summary>
public enum StartPositionMode
{
    /// <summary>
    /// First member, value 0, so an unassigned field means a random idle node.
    /// </summary>
    RandomIdleNode,
    StartNode,
}
