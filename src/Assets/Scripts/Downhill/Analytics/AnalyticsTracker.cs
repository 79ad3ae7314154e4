using UnityEngine;

public partial class AnalyticsTracker : MonoBehaviour
{
    private partial struct TrackedEntry
    {
        public TrackedEntry(TrackingBinding binding, ITrackingConfig config)
        {
            m_binding = binding;
            m_config = config;
        }
    }
}
