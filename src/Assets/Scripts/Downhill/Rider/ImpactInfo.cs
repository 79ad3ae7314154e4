// What a rider or a trigger learns about an impact: where it happened, the heading of the hit (the bike's planar velocity) and how hard it was.
using UnityEngine;

public class ImpactInfo
{
    public ImpactInfo(Vector3 point, PlanarVector direction, float impulse)
    {
        Point = point;
        Direction = direction;
        Impulse = impulse;
    }

    /// <summary>
    /// Takes the first contact point, and the relative speed as impulse. A collision with no
    /// contacts throws an index exception.
    /// </summary>
    public ImpactInfo(Collision collision, PlanarVector direction)
        : this(collision.contacts[0].point, direction, collision.relativeVelocity.magnitude)
    {
    }

    public Vector3 Point { get; private set; }

    public PlanarVector Direction { get; private set; }

    public float Impulse { get; private set; }
}
