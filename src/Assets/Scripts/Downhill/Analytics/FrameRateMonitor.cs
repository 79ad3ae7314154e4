/*
 * Each frame's unscaled delta goes into a 300-sample SmoothedValue, and CurrentFps rounds one over
 * its average.
 */
using UnityEngine;

public partial class FrameRateMonitor : MonoBehaviour
{
    private SmoothedValue m_timer;

    // Most recent calculated FPS
    public int CurrentFps => Mathf.RoundToInt(1f / m_timer.Average());

    void Start()
    {
        m_timer = new SmoothedValue();
        m_timer.Initialize(300, 0.016f);
    }

    void Update()
    {
        m_timer.Add(Scheduler.GetUnscaledDeltaTime());
    }

}
