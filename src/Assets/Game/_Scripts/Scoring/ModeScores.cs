using System;
using System.Collections.Generic;
using Pelnevia.Downhill.Scoring;
using Pelnevia.Framework.Social;
using UnityEngine;

/// <summary>
/// This is for a single specific level + vehicle combination (= leaderboard)
/// </summary>
public partial class SectionTimeTracker
{
    /// <summary>
    /// Sentinel for "no time yet". In milliseconds it is about 1e9, larger than any real run time,
    /// so any recorded time beats it.
    /// </summary>
    private const float INVALID_TIME = 999999f;

    /// <summary>
    /// Set when any best-time load answers and cleared by SubmitRun and Reset. While it is true,
    /// RequestCurrentRunScore only queues its work.
    /// </summary>
    private bool m_inSync = false;

    //Wheter the active Mode has sections or not
    private GameMode m_activeMode;
    //Count of the active mode(1 or more if has sections)
    private int m_sectionCount;

    //Index of the last section that received a time
    private int m_endpointIndex = -1;

    //Latest submitted section time
    private float m_latestTime = INVALID_TIME;

    //Holds information on the rank potentially achieved by the latest section time
    private Pose m_possibleRank;

    private string m_mountainName;

    //Dictionary for section names to a section index
    private Dictionary<string, int> m_sectionNameToIndex = new Dictionary<string, int>();

    #region cached Ranks
    //Times of the current run per section, the last entry holds the whole route
    private List<long> m_unsentSectionTimes;
    //Best times and ranks of the local player per scope, the last entry holds the whole route
    private Dictionary<LeaderboardScope, List<long>> m_bestSectionTimes;
    private Dictionary<LeaderboardScope, List<long>> m_existingSectionRanks;
    #endregion

    //Leaderboard per section, the last entry is the whole route
    private List<Leaderboard> m_resultsRankRequestBuilder;
    private string m_localPlayerGUID;

    private Action m_onSectionsReady;

    private bool m_rankRequestBusy;
    private Action m_onRankRequestCompleted;

    public SectionTimeTracker()
    {
        m_unsentSectionTimes = new List<long>();
        m_bestSectionTimes = new Dictionary<LeaderboardScope, List<long>>();
        m_existingSectionRanks = new Dictionary<LeaderboardScope, List<long>>();
        m_resultsRankRequestBuilder = new List<Leaderboard>();
    }

    /// <summary>
    /// Call this before anything else each run. It drops any queued rank callback from the previous
    /// run. The endpoint is reset so GetCurrentRunTotalTime yields 0 until a section is submitted.
    /// </summary>
    public void Begin(GameMode mode, string mountainName, int sectionCount)
    {
        m_activeMode = mode;
        m_mountainName = mountainName;
        m_onRankRequestCompleted = null;
        m_rankRequestBusy = false;
        InitSectionsData(sectionCount);
        ProgressionManager.ProgressionDatabase.ClearApplied();
        m_endpointIndex = -1;
    }

    /// <summary>
    /// Creates the internal data structures to match the section count in this mode.
    /// </summary>
    private void InitSectionsData(int sectionCount)
    {
        //If mode doesnt have sections, always only have 1 section internally(and use that only)
        if (!m_activeMode.hasSections)
            sectionCount = 1;

        m_sectionCount = sectionCount;

        //Reset time on the players runtime
        long invalidTime = TimeConversion.ToMilliseconds(INVALID_TIME);

        string section = string.Empty;

        // This must run before the loop. The name map uses Add, which throws on a key that is
        // already present, so a second Begin would fail without this clear.
        ResetSectionRanks();

        m_localPlayerGUID = LeaderboardService.GetLocalUser();
        
        //Loop over the total amount of sections + 1(route)
        for (int i = 0; i <= m_sectionCount; i++)
        {
            // The last index is the whole route, built with section -1. For example, 3 sections
            // give entries 0..2 plus the route at 3, so each list has 4 entries.
            if (i < m_sectionCount)
                section = ScoreSubmitter.BuildBoardId(m_mountainName, i, m_activeMode);
            else
                section = ScoreSubmitter.BuildBoardId(m_mountainName, -1, m_activeMode);

            m_sectionNameToIndex.Add(section, i);

            if (m_unsentSectionTimes.Count <= i) m_unsentSectionTimes.Add(invalidTime);
            else m_unsentSectionTimes[i] = invalidTime;

            if (m_resultsRankRequestBuilder.Count <= i) m_resultsRankRequestBuilder.Add(SocialManager.Instance2.GetScores(section));
            else m_resultsRankRequestBuilder[i] = SocialManager.Instance2.GetScores(section);

            // The leaderboard at index i must exist before this call, because CreateBestSection
            // loads through it.
            CreateBestSection(i, invalidTime, LeaderboardScope.Top);
            CreateBestSection(i, invalidTime, LeaderboardScope.Rel0);
            CreateBestSection(i, invalidTime, LeaderboardScope.Rel1);
            CreateBestSection(i, invalidTime, LeaderboardScope.Rel2);
            CreateBestSection(i, invalidTime, LeaderboardScope.Friends);
        }
    }

    private void ResetSectionRanks()
    {
        m_resultsRankRequestBuilder.Clear();
        m_unsentSectionTimes.Clear();
        m_bestSectionTimes.Clear();
        m_existingSectionRanks.Clear();
        m_sectionNameToIndex.Clear();
    }

    #region local rank requests
    /// <summary>
    /// The placeholders are written before LoadScores. This keeps the list slot valid even if the
    /// callback arrives immediately.
    /// </summary>
    private void CreateBestSection(int index, long time, LeaderboardScope filter)
    {
        if (!m_bestSectionTimes.ContainsKey(filter)) m_bestSectionTimes.Add(filter, new List<long>());

        if (m_bestSectionTimes[filter].Count <= index) m_bestSectionTimes[filter].Add(time);
        else m_bestSectionTimes[filter][index] = time;

        if (!m_existingSectionRanks.ContainsKey(filter)) m_existingSectionRanks.Add(filter, new List<long>());

        if (m_existingSectionRanks[filter].Count <= index) m_existingSectionRanks[filter].Add(-1);
        else m_existingSectionRanks[filter][index] = -1;

        m_resultsRankRequestBuilder[index].LoadScores(m_localPlayerGUID, filter, (list) => BestSectionCreated(index, list, filter));
    }

    /// <summary>
    /// More than one entry throws. An empty answer restores the sentinel time and rank -1.
    /// </summary>
    private void BestSectionCreated(int index, List<LeaderboardEntry> list, LeaderboardScope filter)
    {
        if (list.Count > 1)
        {
            throw new System.ArgumentException("Only one best score expected!");
        }

        if (list.Count == 1) m_bestSectionTimes[filter][index] = list[0].GetTime();
        else m_bestSectionTimes[filter][index] = TimeConversion.ToMilliseconds(INVALID_TIME);

        if (list.Count == 1) m_existingSectionRanks[filter][index] = list[0].GetRank();
        else m_existingSectionRanks[filter][index] = -1;

        m_inSync = true;
    }
    #endregion

    /// <summary>
    /// Sums up the section times into the overall route time, submits it when it is a new best and reports the finished run.
    /// </summary>
    public void SubmitRun()
    {
        long total = 0;

        // Every entry except the last is a section. The last entry is overwritten with their sum.
        // For example, 30000 + 45000 ms gives a route of 75000 ms.
        for (int i = 0; i < m_sectionNameToIndex.Count; i++)
        {
            if (i < m_sectionNameToIndex.Count - 1)
            {
                total += m_unsentSectionTimes[i];
                continue;
            }
            else
            {
                m_unsentSectionTimes[i] = total;

                //Update if we achieved a better time for the whole route!
                if (m_bestSectionTimes[LeaderboardScope.Friends][i] > m_unsentSectionTimes[i] && m_unsentSectionTimes[i] < TimeConversion.ToMilliseconds(INVALID_TIME))
                {
                    // The busy flag is set before Submit, so a RequestCurrentRunScore arriving
                    // meanwhile waits for OnRankRequestCompleted.
                    m_rankRequestBusy = true;
                    m_resultsRankRequestBuilder[i].Submit(total, PlayerManager.FirstPlayer.SeatCount, false, OnRankRequestCompleted);
                }
            }
        }

        // Unlocks are evaluated with the summed time even when no route score was submitted.
        ProgressionManager.ProgressionDatabase.UnlockByCriteria(m_mountainName, m_activeMode, PlayerManager.FirstPlayer.SeatCount, TrackSelector.TimeOfDay, TimeConversion.ToSeconds(total), Mathf.RoundToInt(StatsTracker.SessionAggregator.GetValue(StatisticKey.GENERAL_CRASHES)));

        m_inSync = false;
    }

    private void OnRankRequestCompleted(bool success)
    {
        m_rankRequestBusy = false;

        // Each queued callback runs once and is then discarded.
        if (m_onRankRequestCompleted != null) m_onRankRequestCompleted();
        m_onRankRequestCompleted = null;
    }

    /// <summary>
    /// We dont need the information anymore, reset everything.
    /// </summary>
    public void Reset()
    {
        ResetSectionRanks();
        m_inSync = false;
    }

    /// <summary>
    /// Stores the time for the given section and submits it when it beats the current one.
    /// </summary>
    public void SubmitSectionTime(int sectionIndex, float time)
    {
        string section = ScoreSubmitter.BuildBoardId(m_mountainName, sectionIndex, m_activeMode);
        
        // Indices at or above the list size are not checked here; the list indexer throws for
        // them.
        if (sectionIndex < 0)
            throw new System.ArgumentException("SubmitTimeForSection() failed with invalid sectionName: " + sectionIndex);

        // Rounded up to whole milliseconds. For example, 12.3401 s becomes 12341 ms.
        int timeMS = TimeConversion.ToMilliseconds(time);

        //Only when better than the stored time, submit the time
        if (m_unsentSectionTimes[sectionIndex] > timeMS)
        {
            m_unsentSectionTimes[sectionIndex] = timeMS;
            m_resultsRankRequestBuilder[sectionIndex].Submit(timeMS, PlayerManager.FirstPlayer.SeatCount, false, (success) => { });
            Log.Write("New highscore time for section {0}: {1}", sectionIndex, time);
        }

        m_endpointIndex = sectionIndex;

        //Save the latest time, this will then be shown on the results page
        m_latestTime = time;

        //Only determine the possible rank when this is permitted
        if (SocialManager.Instance2.HasPermission)
        {
            // Scopes are tested from Top down to Friends. The first scope whose stored best is
            // slower than this time decides the pose.
            if (m_bestSectionTimes[LeaderboardScope.Top][sectionIndex] > timeMS)
            {
                m_possibleRank = Pose.Alltime;
            }
            else if (m_bestSectionTimes[LeaderboardScope.Rel0][sectionIndex] > timeMS)
            {
                m_possibleRank = Pose.Monthly;
            }
            else if (m_bestSectionTimes[LeaderboardScope.Rel1][sectionIndex] > timeMS)
            {
                m_possibleRank = Pose.Weekly;
            }
            else if (m_bestSectionTimes[LeaderboardScope.Rel2][sectionIndex] > timeMS)
            {
                m_possibleRank = Pose.Daily;
            }
            else if (m_bestSectionTimes[LeaderboardScope.Friends][sectionIndex] > timeMS)
            {
                m_possibleRank = Pose.Personal;
            }
            else
            {
                m_possibleRank = Pose.None;
            }
        }
        else
        {
            m_possibleRank = Pose.None;
        }
    }

    /// <summary>
    /// Returns the already achieved score on the leaderboard for the current run.
    /// This can be used to show the local players's achieved score on the results screen.
    /// </summary>
    public long GetExistingRank(LeaderboardScope filter)
    {
        List<long> filteredRanks = null;

        if (m_existingSectionRanks.TryGetValue(filter, out filteredRanks))
        {
            // The last entry is the route. After Reset the dictionary is empty, so the method logs
            // and returns -1 instead.
            return filteredRanks[filteredRanks.Count - 1];
        }
        else
        {
            Log.Write("No matching existingRank entry found for filter: " + filter);
        }

        return -1;
    }

    /// <summary>
    /// Get the already achieved score on the leaderboard for the current run, for the provided section index.
    /// This can be used to show the local players's achieved score for different sections on the results screen.
    /// </summary>
    public long GetPreviousBestTimeForFilter(int sectionName, LeaderboardScope filter)
    {
        if (sectionName < 0)
            throw new System.ArgumentException("GetPreviousBestTime() failed with invalid sectionName: {0}", sectionName.ToString());

        List<long> filteredRanks = null;

        // This reads m_existingSectionRanks, so the value returned is a rank, or -1 when none was
        // loaded.
        if (m_existingSectionRanks.TryGetValue(filter, out filteredRanks))
        {
            return filteredRanks[sectionName];
        }
        else
        {
            Log.Write("No matching existingRank entry found for filter: " + filter);
        }

        return -1;
    }

    /// <summary>
    /// Get the best section time on the leaderboard for the current user
    /// </summary>
    public float GetPreviousBestTime(int sectionName)
    {
        if (sectionName < 0)
            throw new System.ArgumentException("GetPreviousBestTime() failed with invalid sectionName: {0}", sectionName.ToString());

        // The Friends scope serves as the local player's personal best, as it also does in
        // SubmitRun.
        return TimeConversion.ToSeconds(m_bestSectionTimes[LeaderboardScope.Friends][sectionName]);
    }

    public float GetFinalPreviousBestTime()
    {
        // Index m_sectionCount is the route entry.
        return TimeConversion.ToSeconds(m_bestSectionTimes[LeaderboardScope.Friends][m_sectionCount]);
    }

    /// <summary>
    /// This gets the potential rank that the local user can achieve in the level in their current run.
    /// </summary>
    public Pose GetCurrentRank()
    {
        return m_possibleRank;
    }

    /// <summary>
    /// Returns the latest submitted section time.
    /// </summary>
    public float GetLastSectionTime()
    {
        return m_latestTime;
    }

    public float GetCurrentRunSectionTime(int sectionName)
    {
        string section = ScoreSubmitter.BuildBoardId(m_mountainName, sectionName, m_activeMode);

        if (sectionName < 0 || sectionName >= m_unsentSectionTimes.Count)
        {
            throw new System.ArgumentException("GetCurrentRunSectionTime() failed with invalid sectionName: {0}", sectionName.ToString());
        }

        return TimeConversion.ToSeconds(m_unsentSectionTimes[sectionName]);
    }

    public long GetCurrentRunRouteScore()
    {
        // The route is the last entry. The lists are empty before Begin and after Reset, which is
        // when this throws.
        int lastRoute = m_resultsRankRequestBuilder.Count - 1;
        if(lastRoute < 0) throw new System.ArgumentException("GetCurrentRunRouteScore() failed!");
        return m_unsentSectionTimes[lastRoute];
    }

    public float GetCurrentRunRouteTime()
    {
        return TimeConversion.ToSeconds(GetCurrentRunRouteScore());
    }

    public void RequestCurrentRunScore(Action<long> onComplete)
    {
        RequestCurrentRunScore(LeaderboardScope.Top, onComplete);
    }

    public void RequestCurrentRunScore(LeaderboardScope filter, Action<long> onComplete)
    {
        // The request is queued and runs on the next OnRankRequestCompleted. It runs at once only
        // when not in sync and no route submit is pending.
        m_onRankRequestCompleted += delegate () {
           m_resultsRankRequestBuilder[m_resultsRankRequestBuilder.Count - 1].RequestRank(m_unsentSectionTimes[m_unsentSectionTimes.Count-1], filter, (rank) => { onComplete(rank); });
        };

        if (!m_inSync && !m_rankRequestBusy) OnRankRequestCompleted(true);
    }

    public void RequestSectionScore(int sectionName, Action<long> onComplete)
    {
        RequestSectionScore(sectionName, LeaderboardScope.Top, onComplete);
    }

    public void RequestSectionScore(int sectionName, LeaderboardScope filter, Action<long> onComplete)
    {
        if (sectionName < 0) throw new System.ArgumentOutOfRangeException("Section index cannot be < 0!");

        string section = ScoreSubmitter.BuildBoardId(m_mountainName, sectionName, m_activeMode);

        //If we got a specific score we want to retrieve the rank ourselves.
        m_resultsRankRequestBuilder[sectionName].RequestRank(m_unsentSectionTimes[sectionName], filter, (rank) => { onComplete(rank); });
    }

    public void RequestSectionPreviousBest(int sectionName, Action<float> onComplete)
    {
        RequestSectionPreviousBest(sectionName, LeaderboardScope.Top, onComplete);
    }

    private void RequestSectionPreviousBest(int sectionName, LeaderboardScope filter, Action<float> onComplete)
    {
        // onComplete receives the sentinel before the exception is thrown.
        if (sectionName < 0)
        {
            onComplete(INVALID_TIME);
            throw new System.ArgumentOutOfRangeException("Section index cannot be < 0!");
        }

        // If the leaderboard for this index does not exist yet, the request is queued on
        // m_onSectionsReady rather than answered.
        if(m_resultsRankRequestBuilder == null || m_resultsRankRequestBuilder.Count <= sectionName || m_resultsRankRequestBuilder[sectionName] == null)
        {
            m_onSectionsReady += () => RequestSectionPreviousBest(sectionName, filter, onComplete);
            return;
        }

        List<long> filteredTimes = null;
        if (m_bestSectionTimes.TryGetValue(filter, out filteredTimes))
        {
            onComplete(TimeConversion.ToSeconds(filteredTimes[sectionName]));
        }
        else
        {
            onComplete(INVALID_TIME);
            throw new System.ArgumentException();
        }

        // One answered request clears every queued retry.
        m_onSectionsReady = null;
    }

    public float GetCurrentRunTotalTime()
    {
        long total = 0;

        //Iterate through all finished sections and add new score
        for (int i = 0; i <= m_endpointIndex && i < m_unsentSectionTimes.Count; i++)
        {
            total += m_unsentSectionTimes[i];
        }

        return TimeConversion.ToSeconds(total);
    }

    private int GetRankFilterIndex(string filter)
    {
        if (m_sectionNameToIndex.TryGetValue(filter, out int ret))
            return ret;
        else
            return -1;
    }
}
