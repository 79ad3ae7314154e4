using UnityEngine;

public partial class FrameRateMonitor : MonoBehaviour
{
    // Most recent calculated FPS
    public int CurrentFps => Mathf.RoundToInt(1f / m_timer.GetRecentAverageTime());

    void Start()
    {
        m_timer = new SmoothedValue();
        m_timer.Init(300, 0.016f);
    }

    void Update()
    {
        m_timer.AddTime(Scheduler.GetUnscaledDeltaTime());
    }

}
