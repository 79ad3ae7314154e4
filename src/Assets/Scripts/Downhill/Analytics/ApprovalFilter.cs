using UnityEngine;

// Decides per event whether it is sent: by chance, with the event's priority as the percentage, and never more than the session's budget.
public class ApprovalFilter
{
    private readonly int m_maxEventsPerSession;
    private int m_approvedEvents;

    public ApprovalFilter(int maxEventsPerSession)
    {
        m_maxEventsPerSession = maxEventsPerSession;
    }

    public bool IsApproved(EventPriority priority)
    {
        if (m_approvedEvents >= m_maxEventsPerSession || Random.Range(0f, 100f) >= (int)priority)
        {
            return false;
        }
        m_approvedEvents++;
        return true;
    }
}
