/*
 * Supplies a fixed profile with no remote input: the constructor creates Profile and then applies
 * TrackingProfileMode.Normal, in that order because the Mode setter writes through to Profile.
 */
using Pelnevia.Downhill.Analytics;

public class DefaultTrackingProfile : ITrackingConfig
{
    TrackingProfile m_trackingProfile;
    TrackingProfileMode m_trackingProfileMode;

    public DefaultTrackingProfile()
    {
        Profile = new TrackingProfile();
        Mode = TrackingProfileMode.Normal;
    }

    public TrackingProfile Profile
    {
        get { return m_trackingProfile; }
        private set { m_trackingProfile = value; }
    }

    public TrackingProfileMode Mode
    {
        get { return m_trackingProfileMode; }
        private set
        {
            m_trackingProfileMode = value;
            Profile.ApplyMode(m_trackingProfileMode);
        }
    }
}
