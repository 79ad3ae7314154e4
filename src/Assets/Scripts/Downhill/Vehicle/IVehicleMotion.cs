/*
 * Motion readouts for a vehicle. Position can be set through the property or through SetPosition,
 * and speed and driver-input values sit alongside it.
 */
using UnityEngine;

public interface IVehicleMotion : IRiderController2
{
    Vector3 Position { get; set; }
    Vector3 Velocity { get; }
    void SetPosition(Vector3 position);
    Vector3 ReferencePosition { get; }
    PlanarVector PlanarVelocity { get; }
    Vector3 GroundDirection { get; }
    float Speed { get; }
    float Throttle { get; }
    float Brake { get; }
    float Steering { get; }
    float Grip { get; }
    float Drift { get; }
    float Boost { get; }
}
