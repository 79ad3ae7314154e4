/// <summary>
/// Mount, dismount and seat-change callbacks added on top of IRiderController2.
/// </summary>
public interface IRiderEvents : IRiderController2
{
    void OnMount();
    void OnDismount();
    void OnSeatChanged(ImpactInfo info);
}
