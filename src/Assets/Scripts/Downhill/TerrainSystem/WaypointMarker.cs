using UnityEngine;

/// <summary>
/// A fixed ITrackable point: FocalPoint and OriginPoint both return Position, while Direction and
/// Impact are both zero. The constructor stores its height argument as Radius and its scale
/// argument as Range, so the argument order differs from the property names. Only Position can
/// change after construction.
/// </summary>
public class WaypointMarker : ITrackable
{
    public WaypointMarker(Vector3 position, TargetKind surface, float height, float scale)
    {
        Position = position;
        Kind = surface;
        Range = scale;
        Radius = height;
    }

    public bool IsInvalid()
    {
        return this == null;
    }

    public float Range { get; private set; }

    public float Radius { get; private set; }

    public TargetKind Kind { get; private set; }

    public Vector3 Position { get; set; }

    public Vector3 FocalPoint
    {
        get { return Position; }
    }

    public Vector3 OriginPoint
    {
        get { return Position; }
    }

    public Vector3 Direction
    {
        get { return Vector3.zero; }
    }

    public float Impact
    {
        get { return 0f; }
    }
}
