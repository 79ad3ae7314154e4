/*
 * Runs an endless statistical test of ApprovalFilter. Start builds a configurable number of
 * filters, each with the same per-session cap, and waits two seconds. Then, once per frame, it
 * feeds every filter a fixed burst of events whose priorities come from a RemoteTrackingProfile.
 * TestApproval counts approvals for each filter and also tallies approved and attempted events for
 * each of five EventPriority levels. After each pass the coroutine logs running averages and
 * per-level approval ratios to DebugGraph.
 */
using System.Collections;
using UnityEngine;

public partial class TestStochasticFilter : MonoBehaviour
{
    /// <summary>
    /// One filter per test slot; m_filterApprovals holds the cumulative approval count for the
    /// filter at the same index.
    /// </summary>
    private ApprovalFilter[] m_filter;
    private int[] m_filterApprovals;
    /// <summary>
    /// Approved-event tallies for each priority level, summed over all filters and passes; each
    /// pairs with the m_filterTest counter of the same level, which counts every attempt.
    /// </summary>
    private int m_filterApprovalsHighest;
    private int m_filterApprovalsHigh;
    private int m_filterApprovalsMedium;
    private int m_filterApprovalsLow;
    private int m_filterApprovalsLowest;

    private int m_filterTestHighest;
    private int m_filterTestHigh;
    private int m_filterTestMedium;
    private int m_filterTestLow;
    private int m_filterTestLowest;

    [SerializeField]
    private int m_testFilterCount = 5;

    /// <summary>
    /// Passed unchanged to every ApprovalFilter constructor.
    /// </summary>
    [SerializeField]
    private int m_maxEventsPerSession = 100;

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so the infinite loop below advances one pass
    /// per frame at each yield instead of blocking.
    /// </summary>
    private IEnumerator Start()
    {
        // The profile supplies the EventPriority for each event type fed to the filters below.
        ITrackingConfig priorities = new RemoteTrackingProfile("Unity");

        m_filter = new ApprovalFilter[m_testFilterCount];
        m_filterApprovals = new int[m_testFilterCount];
        m_filterApprovalsHighest = 0;
        m_filterApprovalsHigh = 0;
        m_filterApprovalsMedium = 0;
        m_filterApprovalsLow = 0;
        m_filterApprovalsLowest = 0;

        // Counts completed passes and starts at 1, so the first average already divides by one
        // pass.
        int iteration = 1;

        m_filterTestHighest = 0;
        m_filterTestHigh = 0;
        m_filterTestMedium = 0;
        m_filterTestLow = 0;
        m_filterTestLowest = 0;

        //Setup test filters
        for (int i = 0; i < m_filter.Length; ++i)
        {
            m_filter[i] = new ApprovalFilter(m_maxEventsPerSession);
        }

        yield return new WaitForSeconds(2.0f);

        while (true)
        {
            int approvalSum = 0;

            for (int i = 0; i < m_filter.Length; ++i)
            {
                // Filters whose index is a multiple of 3 (0, 3, 6, ...) also get two gameplay-mode
                // events and one UI event per pass: 43 events instead of 40.
                if (i % 3 == 0)
                {
                    TestApproval(i, priorities.Profile.GameplayModePriority);
                    TestApproval(i, priorities.Profile.GameplayModePriority);
                    TestApproval(i, priorities.Profile.UIPriority);
                }

                // Every filter gets one finish, one reset, seven crash and 31 player-path events
                // each pass.
                TestApproval(i, priorities.Profile.FinishPriority);
                TestApproval(i, priorities.Profile.ResetPlayerPriority);

                TestApproval(i, priorities.Profile.CrashPriority);
                TestApproval(i, priorities.Profile.CrashPriority);
                TestApproval(i, priorities.Profile.CrashPriority);
                TestApproval(i, priorities.Profile.CrashPriority);
                TestApproval(i, priorities.Profile.CrashPriority);
                TestApproval(i, priorities.Profile.CrashPriority);
                TestApproval(i, priorities.Profile.CrashPriority);

                TestApproval(i, priorities.Profile.PlayerPathPriority);

                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);

                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);

                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);

                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);

                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);

                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);
                TestApproval(i, priorities.Profile.PlayerPathPriority);

                // m_filterApprovals is never reset, so approvalSum is the total across all passes
                // so far, not just this frame.
                approvalSum += m_filterApprovals[i];
            }


            // Mean approvals per filter per pass; for example, 5 filters after 10 passes with 400
            // total approvals gives 8.
            DebugGraph.Log("Average Filter", (float)approvalSum / ((float)iteration * (m_filter.Length)));
            DebugGraph.Log("Iterations", iteration);
            // Integer division gives cumulative approvals per filter, truncated, so 403 over 5
            // filters logs 80.
            DebugGraph.Log("Approvals", approvalSum / m_filter.Length);
            ++iteration;

            // Approved-to-attempted ratio for each level; a level with no attempts yet gives 0/0
            // as a float, which is NaN.
            DebugGraph.Log("Average Filter Highest", (float)m_filterApprovalsHighest / m_filterTestHighest);
            DebugGraph.Log("Average Filter High", (float)m_filterApprovalsHigh / m_filterTestHigh);
            DebugGraph.Log("Average Filter Medium", (float)m_filterApprovalsMedium / m_filterTestMedium);
            DebugGraph.Log("Average Filter Low", (float)m_filterApprovalsLow / m_filterTestLow);
            DebugGraph.Log("Average Filter Lowest", (float)m_filterApprovalsLowest / m_filterTestLowest);

            // Resumes next frame, so exactly one test pass runs per frame.
            yield return null;
        }
    }

    /// <summary>
    /// Asks the filter at index whether an event of priority prio passes and counts an approval for
    /// that filter. It then updates the approved and attempted tallies of the matching level; other
    /// priorities change only the per-filter count.
    /// </summary>
    void TestApproval(int index, EventPriority prio)
    {
        bool approved = m_filter[index].IsApproved(prio);

        if (approved)
        {
            ++m_filterApprovals[index];
        }

        switch (prio)
        {
            case EventPriority.Guaranteed:
                if (approved)
                {
                    ++m_filterApprovalsHighest;
                }
                ++m_filterTestHighest;
                break;
            case EventPriority.Guaranteed75:
                if (approved)
                {
                    ++m_filterApprovalsHigh;
                }
                ++m_filterTestHigh;
                break;
            case EventPriority.Guaranteed50:
                if (approved)
                {
                    ++m_filterApprovalsMedium;
                }
                ++m_filterTestMedium;
                break;
            case EventPriority.Guaranteed25:
                if (approved)
                {
                    ++m_filterApprovalsLow;
                }
                ++m_filterTestLow;
                break;
            case EventPriority.Guaranteed12:
                if (approved)
                {
                    ++m_filterApprovalsLowest;
                }
                ++m_filterTestLowest;
                break;
        }
    }
}
