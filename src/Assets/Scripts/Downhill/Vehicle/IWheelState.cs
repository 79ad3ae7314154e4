/// <summary>
/// Wheel readouts from radius and mass to slip, wear and spin, with Apply and Reset operations.
/// </summary>
public interface IWheelState : IRiderController2
{
    void Apply();
    void Reset();
    float Radius { get; }
    float Mass { get; }
    float Friction { get; }
    float Damping { get; }
    float Travel { get; }
    float Angle { get; }
    float Load { get; }
    float Slip { get; }
    float Pressure { get; }
    float Temperature { get; }
    float Wear { get; }
    float Offset { get; }
    float Tilt { get; }
    float Spin { get; }
    float Height { get; }
}
