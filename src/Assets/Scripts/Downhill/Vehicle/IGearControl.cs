public interface IGearControl
{
    bool IsBoosting { get; }
    bool CanSprint { get; }
    void Stop();
    void Tick(float deltaTime);
    void Reset();
    void SetAcceleration(float value);
    void SetBrake(float value);
}
