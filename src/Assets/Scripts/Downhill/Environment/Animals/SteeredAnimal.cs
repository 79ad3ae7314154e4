/*
 * Base for steered animals: subclasses integrate CurrentPosition, Rotation and SmoothedVelocity
 * from the externally set Velocity and push them to the transform through ApplyTransform. Gizmos
 * show Velocity in red and SmoothedVelocity in green.
 */
using UnityEngine;

public abstract class SteeredAnimal : MonoBehaviour
{
    protected Vector3 HomePosition;
    protected Vector3 CurrentPosition;
    protected Quaternion Rotation;

    public abstract void Simulate();

    public abstract void HandleProximity(Alignment spawnPoint, bool spawnFinished);

    public int Step { get; set; }

    public Vector3 Velocity { get; set; }

    protected Vector3 SmoothedVelocity { get; set; }

    public Vector3 Position
    {
        get { return CurrentPosition; }
        // Assigning Position teleports: both velocities are zeroed and the transform is updated at
        // once.
        set
        {
            CurrentPosition = value;
            SmoothedVelocity = Vector3.zero;
            Velocity = Vector3.zero;
            ApplyTransform();
        }
    }

    /// <summary>
    /// Home is only recorded unless moveThere, which teleports through the Position setter.
    /// </summary>
    public void SetHomePosition(Vector3 position, bool moveThere)
    {
        HomePosition = position;
        if (moveThere)
        {
            Position = position;
        }
    }

    protected void ApplyTransform()
    {
        transform.SetPositionAndRotation(CurrentPosition, Rotation);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, transform.position + Velocity);

        Gizmos.color = Color.green;
        Gizmos.DrawLine(transform.position, transform.position + SmoothedVelocity);
    }
}
