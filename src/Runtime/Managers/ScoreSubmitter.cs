using System;
using System.Collections.Generic;
using Pelnevia.Downhill.Scoring;
using Pelnevia.Framework.Social;

public class ScoreSubmitter : Singleton<ScoreSubmitter>
{
	public const float UnsetTime = 999999f;

	public static SectionTimeTracker CurrentSession {
		get
		{
			return ScoreSubmitter.Instance.m_session;
		}
		private set
		{
			ScoreSubmitter.Instance.m_session = value;
		}
	}

	public static void Warmup() {
	}

	protected override void Initialize() {
	}

	// Reuses or creates the session tracker, then starts timing the current route
	public static void StartSession(GameMode a) {
		if(ScoreSubmitter.CurrentSession != null) {
			ScoreSubmitter.Instance.m_session.Reset();
		} else {
			CurrentSession = new SectionTimeTracker();
		}
		Trail trail = TrackSelector.GetCurrentRouteInfo();
		ScoreSubmitter.CurrentSession.Begin(a, trail.Name, trail.Id - 1);
	}

	// Submits the run tracked by the current session
	public static void EndSession() {
		ScoreSubmitter.Instance.m_session.SubmitRun();
	}

	public static void SubmitScore(string a, int b, GameMode c, Action<long> i) {
		ScoreSubmitter.SubmitScore(a, b, c, LeaderboardScope.All, i);
	}

	public static void SubmitScore(string a, int b, GameMode c, LeaderboardScope i, Action<long> j) {
		ScoreSubmitter.GetLeaderboard(a, b, c).RequestUserRank(i, j);
	}

	public static void SubmitTime(string a, GameMode b, Action<long> c) {
		ScoreSubmitter.SubmitTime(a, b, LeaderboardScope.All, c);
	}

	public static void SubmitTime(string a, GameMode b, LeaderboardScope c, Action<long> j) {
		SubmitTime(a, -1, b, c, j);
	}
	public static void SubmitTime(string a, int b, GameMode c, Action<long> j) {
		ScoreSubmitter.SubmitTime(a, b, c, LeaderboardScope.All, j);
	}
	public static void SubmitTime(string a, int b, GameMode c, LeaderboardScope i, Action<long> j) {
		ScoreSubmitter.GetLeaderboard(a, b, c).RequestEntryCount(i, j);
	}

	public static void FetchLeaderboard(string a, int b, GameMode c, int g, Action<List<LeaderboardEntry>> i) {
		ScoreSubmitter.FetchLeaderboard(a, b, c, g, LeaderboardScope.All, i);
	}
	public static void FetchLeaderboard(string a, int b, GameMode c, int g, LeaderboardScope r, Action<List<LeaderboardEntry>> i) {
		FetchLeaderboard(a, -1, c, b, g, r, i);
	}
	public static void FetchLeaderboard(string a, int b, GameMode c, int g, int i, Action<List<LeaderboardEntry>> r) {
		ScoreSubmitter.FetchLeaderboard(a, b, c, g, i, LeaderboardScope.All, r);
	}
	public static void FetchLeaderboard(string a, int b, GameMode c, int g, int i, LeaderboardScope r, Action<List<LeaderboardEntry>> w) {
		ScoreSubmitter.GetLeaderboard(a, b, c).LoadScores(new LeaderboardService(g, i), r, w);
	}

	// Looks up the leaderboard for the route, level and mode
	private static Leaderboard GetLeaderboard(string a, int b, GameMode c) {
		return SocialManager.Instance2.GetScores(ScoreSubmitter.BuildBoardId(a, b, c), LeaderboardScope.All);
	}

	public static string BuildBoardId(string a, int b, GameMode c)
	{
		return ScoreSubmitter.BuildBoardId(a, b, c.ID);
	}
	private static string BuildBoardId(string a, int b, int c) {
		if (b < 0) {
			return a + "_route_mode" + c.ToString("00");
		}
		return a + "_" + b.ToString("000") + "_mode" + c.ToString("00");
	}

    private SectionTimeTracker m_session;
}
