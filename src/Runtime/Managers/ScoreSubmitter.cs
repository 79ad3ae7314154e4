/*
 * Owns one SectionTimeTracker, which is reset and started again for each run and submitted at its
 * end. It also wraps leaderboard queries for ranks, entry counts and pages of scores. Each query
 * builds a board id from trail name, section index and mode id, fetches that leaderboard through
 * SocialManager.Instance2 and passes on the caller's scope and callback. Overloads without a scope
 * use LeaderboardScope.All, and overloads without a section index pass -1, which selects the
 * whole-route board.
 */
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
	public static void StartSession(GameMode gameMode) {
		if(ScoreSubmitter.CurrentSession != null) {
			ScoreSubmitter.Instance.m_session.Reset();
		} else {
			CurrentSession = new SectionTimeTracker();
		}
		Trail trail = TrackSelector.GetCurrentRouteInfo();
		// The tracker begins with the route id minus one, so route Id 1 becomes index 0.
		ScoreSubmitter.CurrentSession.Begin(gameMode, trail.Name, trail.Id - 1);
	}

	// Submits the run tracked by the current session
	public static void EndSession() {
		// Requires an earlier StartSession, since m_session is only assigned there and stays null
		// before it.
		ScoreSubmitter.Instance.m_session.SubmitRun();
	}

	public static void FetchPlayerRank(string trailName, int sectionIndex, GameMode gameMode, Action<long> callback) {
		ScoreSubmitter.FetchPlayerRank(trailName, sectionIndex, gameMode, LeaderboardScope.All, callback);
	}

	public static void FetchPlayerRank(string trailName, int sectionIndex, GameMode gameMode, LeaderboardScope scope, Action<long> callback) {
		ScoreSubmitter.GetLeaderboard(trailName, sectionIndex, gameMode).RequestUserRank(scope, callback);
	}

	public static void FetchEntryCount(string trailName, GameMode gameMode, Action<long> callback) {
		ScoreSubmitter.FetchEntryCount(trailName, gameMode, LeaderboardScope.All, callback);
	}

	public static void FetchEntryCount(string trailName, GameMode gameMode, LeaderboardScope scope, Action<long> callback) {
		FetchEntryCount(trailName, -1, gameMode, scope, callback);
	}
	public static void FetchEntryCount(string trailName, int sectionIndex, GameMode gameMode, Action<long> callback) {
		ScoreSubmitter.FetchEntryCount(trailName, sectionIndex, gameMode, LeaderboardScope.All, callback);
	}
	public static void FetchEntryCount(string trailName, int sectionIndex, GameMode gameMode, LeaderboardScope scope, Action<long> callback) {
		ScoreSubmitter.GetLeaderboard(trailName, sectionIndex, gameMode).RequestEntryCount(scope, callback);
	}

	/// <summary>
	/// Watch the argument order: these two overloads take offset before the mode and count after
	/// it, while the sectionIndex overloads take both offset and count after the mode.
	/// </summary>
	public static void FetchLeaderboard(string trailName, int offset, GameMode gameMode, int count, Action<List<LeaderboardEntry>> callback) {
		ScoreSubmitter.FetchLeaderboard(trailName, offset, gameMode, count, LeaderboardScope.All, callback);
	}
	public static void FetchLeaderboard(string trailName, int offset, GameMode gameMode, int count, LeaderboardScope scope, Action<List<LeaderboardEntry>> callback) {
		FetchLeaderboard(trailName, -1, gameMode, offset, count, scope, callback);
	}
	public static void FetchLeaderboard(string trailName, int sectionIndex, GameMode gameMode, int offset, int count, Action<List<LeaderboardEntry>> callback) {
		ScoreSubmitter.FetchLeaderboard(trailName, sectionIndex, gameMode, offset, count, LeaderboardScope.All, callback);
	}
	public static void FetchLeaderboard(string trailName, int sectionIndex, GameMode gameMode, int offset, int count, LeaderboardScope scope, Action<List<LeaderboardEntry>> callback) {
		ScoreSubmitter.GetLeaderboard(trailName, sectionIndex, gameMode).LoadScores(new LeaderboardService(offset, count), scope, callback);
	}

	// Looks up the leaderboard for the route, level and mode
	private static Leaderboard GetLeaderboard(string trailName, int sectionIndex, GameMode gameMode) {
		// The board is always fetched with LeaderboardScope.All; the caller's scope is applied by
		// the request made on it afterwards.
		return SocialManager.Instance2.GetScores(ScoreSubmitter.BuildBoardId(trailName, sectionIndex, gameMode), LeaderboardScope.All);
	}

	public static string BuildBoardId(string trailName, int sectionIndex, GameMode gameMode)
	{
		return ScoreSubmitter.BuildBoardId(trailName, sectionIndex, gameMode.ID);
	}
	/// <summary>
	/// A negative section gives the route board, for example "Ridge_route_mode02" for mode 2.
	/// Otherwise the index is zero-padded to three digits, so section 7 in mode 2 gives
	/// "Ridge_007_mode02". Padding never truncates, so 1234 keeps all four digits.
	/// </summary>
	private static string BuildBoardId(string trailName, int sectionIndex, int gameModeId) {
		if (sectionIndex < 0) {
			return trailName + "_route_mode" + gameModeId.ToString("00");
		}
		return trailName + "_" + sectionIndex.ToString("000") + "_mode" + gameModeId.ToString("00");
	}

    private SectionTimeTracker m_session;
}
