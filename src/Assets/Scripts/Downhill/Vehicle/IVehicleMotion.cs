using UnityEngine;

public interface IVehicleMotion : IRiderController2
{
    Vector3 Position { get; set; }
    Vector3 Velocity { get; }
    void SetPosition(Vector3 position);
    Vector3 Normal { get; }
    float Speed { get; }
    float Throttle { get; }
    float Brake { get; }
    float Steering { get; }
    float Grip { get; }
    float Drift { get; }
    float Boost { get; }
}
