/*
 * Builds a TrackingProfile whose mode and disabled sections come from Unity's RemoteSettings, with
 * keys that end in the provider name given to the constructor. The mode is read once at
 * construction and again on every RemoteSettings.Updated callback. The disabled-section list is
 * filled only by that callback.
 */
using Pelnevia.Downhill.Analytics;
using UnityEngine;

public class RemoteTrackingProfile : ITrackingConfig
{
    TrackingProfile m_trackingProfile;
    TrackingProfileMode m_trackingProfileMode;
    private string _analyticsProviderName = string.Empty;
    
    public RemoteTrackingProfile(string analyticsProviderName = "Unity")
    {
        _analyticsProviderName = analyticsProviderName;

        // Profile must exist before Mode is assigned, because the Mode setter calls
        // Profile.ApplyMode on it.
        Profile = new TrackingProfile();
        // A missing key yields mode 0. For the name "GameAnalytics" the key read is
        // "analyticsTrackingProfile_GameAnalytics".
        Mode = (TrackingProfileMode)RemoteSettings.GetInt("analyticsTrackingProfile_" + _analyticsProviderName, 0);
        RemoteSettings.Updated += OnRemoteSettingsUpdated;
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

    void OnRemoteSettingsUpdated()
    {
        Mode = (TrackingProfileMode)RemoteSettings.GetInt("analyticsTrackingProfile_" + _analyticsProviderName, 0);
        // Cleared first so that a section switched back on remotely drops out of the list.
        Profile.DisabledSections.Clear();
        var keys = RemoteSettings.GetKeys();
        for (int i = 0; i < keys.Length; i++)
        {
            if (keys[i].StartsWith("sectionAnalytics_"))
            {
                // GetBool defaults to true, so only keys set to false disable a section;
                // "sectionAnalytics_Ridge_003" set to false adds "Ridge_003".
                if (!RemoteSettings.GetBool(keys[i], true))
                {
                    Profile.DisabledSections.Add(keys[i].Substring("sectionAnalytics_".Length));
                }
            }
        }
        Log.Write("Applying remote TrackingProfile: {0}", Mode);
    }

}
