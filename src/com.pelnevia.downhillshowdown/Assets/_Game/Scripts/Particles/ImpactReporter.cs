/*
 * Forwards strong impacts to three outputs: a GROUND_IMPACT event, the game panel's impact display
 * and controller vibration on the receiver set through Receiver.
 */
using UnityEngine;

public class ImpactReporter
{
    private IVehicleMotion m_motion;
    private PlayerInputBehaviour m_receiver;
    private int m_maxInstances;

    public ImpactReporter(IVehicleMotion motion, int instances)
    {
        m_motion = motion;
        m_maxInstances = instances;
    }

    public PlayerInputBehaviour Receiver
    {
        set
        {
            m_receiver = value;
        }
    }

    public void Report(float velocityAdd, float velocityMax)
    {
        // Reports with add at or below 0.15, or max at or below 0.05, are dropped; the receiver
        // must be set before the first report that passes.
        if (velocityAdd > 0.15f && velocityMax > 0.05f)
        {
            EventBus.Publish(GameEvent.GROUND_IMPACT);
            ScreenManager.GamePanel.ShowImpact(velocityAdd, velocityMax);
            m_receiver.SetVibration(m_maxInstances, velocityAdd, Mathf.Max(0.1f, velocityMax));
        }
    }
}
