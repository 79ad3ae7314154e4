using Pelnevia.Downhill.Analytics;

public class DefaultTrackingProfile : ITrackingConfig
{
    TrackingProfile m_trackingProfile;
    TrackingProfileMode m_trackingProfileMode;

    public DefaultTrackingProfile()
    {
        Profile3 = new TrackingProfile();
        Mode3 = TrackingProfileMode.Normal;
    }

    public TrackingProfile Profile3
    {
        get { return m_trackingProfile; }
        private set { m_trackingProfile = value; }
    }

    public TrackingProfileMode Mode3
    {
        get { return m_trackingProfileMode; }
        private set
        {
            m_trackingProfileMode = value;
            Profile3.ApplyMode(m_trackingProfileMode);
        }
    }
}
