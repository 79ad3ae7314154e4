/// <summary>
/// Read-only track distance, progress, elevation and a text label.
/// </summary>
public interface ITrackStatus : IRiderController2
{
    float Distance { get; }
    float Progress { get; }
    float Elevation { get; }
    string Label { get; }
}
