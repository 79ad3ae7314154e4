/*
 * Supplies a tracking profile and the mode it is used in.
 */
using Pelnevia.Downhill.Analytics;

public interface ITrackingConfig
{
    TrackingProfile Profile { get; }
    TrackingProfileMode Mode { get; }
}
