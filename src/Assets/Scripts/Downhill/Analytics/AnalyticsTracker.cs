/*
 * Private pairing of a tracking binding with its config inside the AnalyticsTracker component,
 * filled in by the constructor.
 */
using UnityEngine;

public partial class AnalyticsTracker : MonoBehaviour
{
    private partial struct TrackedEntry
    {
        private TrackingBinding m_binding;
        private ITrackingConfig m_config;

        /// <summary>
        /// analyticsCollection returns the binding and analyticsProvider returns the config.
        /// </summary>
        public TrackingBinding analyticsCollection { get { return m_binding; } }
        public ITrackingConfig analyticsProvider { get { return m_config; } }

        public TrackedEntry(TrackingBinding binding, ITrackingConfig config)
        {
            m_binding = binding;
            m_config = config;
        }
    }
}
