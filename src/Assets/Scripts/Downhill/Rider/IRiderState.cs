/// <summary>
/// Activation, visibility and slot state of a rider, with access to its controller.
/// </summary>
public interface IRiderState
{
    int ActiveSlot { get; }
    bool IsEnabled { get; set; }
    int SeatCount { get; }
    IRiderController Controller { get; }
    void Activate();
    void SetVisible(bool visible);
    void Finish();
    void Deactivate();
}
