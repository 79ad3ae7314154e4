// Stand-in for the leaderboards of Pelnevia's online social service: one file of submissions per board, answered per user's best in the asked time window and user scope.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Pelnevia.Framework.Social
{
	// Time axis: AllTime (0) or one window; user axis: AllUsers (0) or Friends (here: only the signed-in user).
	[Flags]
	public enum LeaderboardScope
	{
		AllUsers = 0,
		AllTime = 0,
		All = 0,
		Global = 0,
		Top = 0,
		Daily = 1,
		Weekly = 2,
		Monthly = 4,
		Friends = 8,
		Rel0 = Monthly,
		Rel1 = Weekly,
		Rel2 = Daily,
		AllFriendsSelf = Friends,
		AlltimeRank = All,
		DailyRank = Daily,
		PersonalRank = Friends
	}

	// A page of a board (offset, count) and the signed-in user's id.
	public struct LeaderboardService
	{
		public readonly int offset;
		public readonly int count;

		public LeaderboardService(int offset, int count)
		{
			this.offset = offset;
			this.count = count;
		}

		public static string GetLocalUser()
		{
			return SocialPlatform.Active != null ? SocialPlatform.Active.CurrentUserId : null;
		}
	}

	public class LeaderboardEntry
	{
		readonly string m_user;
		readonly long m_time;
		readonly long m_rank;
		readonly int m_vehicle;

		internal LeaderboardEntry(string user, long time, long rank, int vehicle)
		{
			m_user = user;
			m_time = time;
			m_rank = rank;
			m_vehicle = vehicle;
		}

		public long GetTime() { return m_time; }
		public long GetScoringValue() { return m_time; }
		public long GetRank() { return m_rank; }
		public string GetProfileID() { return m_user; }
		public int GetCarKey() { return m_vehicle; }
	}

	public class Leaderboard
	{
		struct Submission
		{
			public string user;
			public long time;
			public int vehicle;
			public DateTime at;
		}

		readonly SocialPlatform m_platform;
		readonly string m_file;
		List<Submission> m_submissions;

		internal Leaderboard(SocialPlatform platform, string file)
		{
			m_platform = platform;
			m_file = file;
		}

		// Stores a time (ms) of the signed-in user; the board keeps every submission.
		public void Submit(long time, int vehicleId, bool flag, Action<bool> callback)
		{
			string user = m_platform.CurrentUserId;
			if (user == null)
			{
				callback(false);
				return;
			}
			Submission s = new Submission { user = user, time = time, vehicle = vehicleId, at = DateTime.UtcNow };
			Load().Add(s);
			File.AppendAllText(m_file, string.Join("\t", s.user, s.time.ToString(CultureInfo.InvariantCulture), s.vehicle.ToString(CultureInfo.InvariantCulture), s.at.Ticks.ToString(CultureInfo.InvariantCulture)) + "\n");
			callback(true);
		}

		// The user's best entry in the scope (with its rank there), or none.
		public void LoadScores(string userId, LeaderboardScope scope, Action<List<LeaderboardEntry>> callback)
		{
			callback(Ranked(scope).Where(e => e.GetProfileID() == userId).ToList());
		}

		// One page of the scope's ranking.
		public void LoadScores(LeaderboardService range, LeaderboardScope scope, Action<List<LeaderboardEntry>> callback)
		{
			List<LeaderboardEntry> ranked = Ranked(scope);
			int from = Math.Max(0, range.offset);
			callback(range.count <= 0 || from >= ranked.Count ? new List<LeaderboardEntry>() : ranked.GetRange(from, Math.Min(range.count, ranked.Count - from)));
		}

		// The signed-in user's place with this time: the user's best (this time or an older faster one),
		// behind the other users whose best in the scope is strictly faster.
		public void RequestRank(long time, LeaderboardScope scope, Action<long> callback)
		{
			string user = m_platform.CurrentUserId;
			List<LeaderboardEntry> ranked = Ranked(scope);
			LeaderboardEntry own = ranked.Find(e => e.GetProfileID() == user);
			long best = own != null ? Math.Min(time, own.GetTime()) : time;
			callback(1 + ranked.Count(e => e.GetProfileID() != user && e.GetTime() < best));
		}

		// The signed-in user's rank in the scope, -1 without an entry.
		public void RequestUserRank(LeaderboardScope scope, Action<long> callback)
		{
			string user = m_platform.CurrentUserId;
			LeaderboardEntry own = Ranked(scope).Find(e => e.GetProfileID() == user);
			callback(own != null ? own.GetRank() : -1);
		}

		// The number of users with an entry in the scope.
		public void RequestEntryCount(LeaderboardScope scope, Action<long> callback)
		{
			callback(Ranked(scope).Count);
		}

		List<LeaderboardEntry> Ranked(LeaderboardScope scope)
		{
			DateTime now = DateTime.UtcNow.Date;
			DateTime from = DateTime.MinValue;
			if ((scope & LeaderboardScope.Daily) != 0)
				from = now;
			else if ((scope & LeaderboardScope.Weekly) != 0)
				from = now.AddDays(-(((int)now.DayOfWeek + 6) % 7));
			else if ((scope & LeaderboardScope.Monthly) != 0)
				from = new DateTime(now.Year, now.Month, 1, 0, 0, 0, DateTimeKind.Utc);
			bool ownOnly = (scope & LeaderboardScope.Friends) != 0;
			string user = m_platform.CurrentUserId;

			List<Submission> all = Load();
			Dictionary<string, int> best = new Dictionary<string, int>();
			for (int i = 0; i < all.Count; i++)
			{
				Submission s = all[i];
				if (s.at < from || (ownOnly && s.user != user))
					continue;
				int b;
				if (!best.TryGetValue(s.user, out b) || s.time < all[b].time)
					best[s.user] = i;
			}
			List<LeaderboardEntry> ranked = new List<LeaderboardEntry>(best.Count);
			foreach (int i in best.Values.OrderBy(i => all[i].time).ThenBy(i => i))
				ranked.Add(new LeaderboardEntry(all[i].user, all[i].time, ranked.Count + 1, all[i].vehicle));
			return ranked;
		}

		List<Submission> Load()
		{
			if (m_submissions != null)
				return m_submissions;
			m_submissions = new List<Submission>();
			if (File.Exists(m_file))
			{
				foreach (string line in File.ReadAllLines(m_file))
				{
					string[] f = line.Split('\t');
					if (f.Length == 4)
						m_submissions.Add(new Submission { user = f[0], time = long.Parse(f[1], CultureInfo.InvariantCulture), vehicle = int.Parse(f[2], CultureInfo.InvariantCulture), at = new DateTime(long.Parse(f[3], CultureInfo.InvariantCulture), DateTimeKind.Utc) });
				}
			}
			return m_submissions;
		}
	}
}
