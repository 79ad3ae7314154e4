using UnityEngine;

// What a rider or a trigger learns about an impact: where, the planar velocity it came with, and how hard it was.
public class ImpactInfo
{
    public Vector3 Point;
    public PlanarVector Velocity;
    public float Impulse;

    public ImpactInfo(Vector3 point, PlanarVector velocity, float impulse)
    {
        Point = point;
        Velocity = velocity;
        Impulse = impulse;
    }

    public ImpactInfo(Collision collision, PlanarVector velocity)
        : this(collision.contacts.Length > 0 ? collision.contacts[0].point : collision.rigidbody.position, velocity, collision.relativeVelocity.magnitude)
    {
    }
}
