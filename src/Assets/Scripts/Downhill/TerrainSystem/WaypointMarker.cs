using UnityEngine;

public class WaypointMarker : ITrackable
{
    public WaypointMarker(Vector3 position, TargetKind surface, float height, float scale)
    {
        Position = position;
        Surface = surface;
        Scale = scale;
        Height = height;
    }

    public bool IsDestroyed
    {
        get { return this == null; }
    }

    public float Scale { get; private set; }

    public float Height { get; private set; }

    public TargetKind Surface { get; private set; }

    public Vector3 Position { get; set; }

    public Vector3 WorldPosition
    {
        get { return Position; }
    }

    public Vector3 SpawnPosition
    {
        get { return Position; }
    }

    public Vector3 Origin
    {
        get { return Vector3.zero; }
    }

    public float DefaultWeight
    {
        get { return 0f; }
    }
}
