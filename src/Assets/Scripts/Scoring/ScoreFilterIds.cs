/*
 * Holds two highscore filter enums and a converter whose ToScope overloads each map one filter to
 * a LeaderboardScope. The user scope and the time scope therefore come from two separate calls.
 */
using Pelnevia.Framework.Social;

namespace Pelnevia.Downhill.Scoring{

	public enum UserFilterId {
		World,
		Friends
	}

	public enum TimeFilterId {
		AllTime,
		Monthly,
		Weekly,
		Daily
	}

	/// <summary>Turns the highscore filters into the leaderboard scope they ask for.</summary>
	public static class FilterFlagsBuilder {
		public static LeaderboardScope ToScope( UserFilterId filter ) {
			// World, and any value other than Friends, gives AllUsers.
			return filter == UserFilterId.Friends ? LeaderboardScope.Friends : LeaderboardScope.AllUsers;
		}

		public static LeaderboardScope ToScope( TimeFilterId filter ) {
			switch( filter ) {
				case TimeFilterId.Monthly: return LeaderboardScope.Monthly;
				case TimeFilterId.Weekly: return LeaderboardScope.Weekly;
				case TimeFilterId.Daily: return LeaderboardScope.Daily;
				// AllTime and any value outside the enum land here.
				default: return LeaderboardScope.AllTime;
			}
		}
	}
}
