/// <summary>
/// Drive control that takes acceleration and brake inputs and advances through Tick with a time
/// step.
/// </summary>
public interface IGearControl
{
    bool IsShifting { get; }
    bool IsBraking { get; }
    void Stop();
    void Tick(float deltaTime);
    void Reset();
    void SetAcceleration(float value);
    void SetBrake(float value);
}
