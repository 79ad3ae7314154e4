// Stand-in for the accounts of Pelnevia's online social service: credentials, users and what they hand out, kept on this machine.
using System.Collections.Generic;

namespace Pelnevia.Framework.Social
{
	public interface ISocialSettings
	{
		string userID { get; set; }
		string userKey { get; set; }
		void ClearCredentials();
	}

	public interface ISocialUserInfo
	{
		string GetPlayerName();
		string GetDefaultPlayerName();
		bool TryGetMetaData(string key, ref string value);
		string GetUserId();
	}

	public interface ISocialUser
	{
		string UserName { get; }
		string GetProfileID();
		string GetPlayerName();
		UserLeaderboardIcon GetIconIndex();
	}

	public enum UserLeaderboardIcon
	{
		None = 0
	}

	public class ShareContent
	{
	}

	public class SocialFriend
	{
	}

	// One account of the local store (serialized to users.json).
	internal sealed class SocialUser : ISocialUserInfo, ISocialUser
	{
		public string id;
		public string key;
		public string name;
		public string defaultName;
		public UserLeaderboardIcon icon;
		public Dictionary<string, string> meta = new Dictionary<string, string>();

		public string UserName { get { return name; } }
		public string GetProfileID() { return id; }
		public string GetUserId() { return id; }
		public string GetPlayerName() { return name; }
		public string GetDefaultPlayerName() { return defaultName; }
		public UserLeaderboardIcon GetIconIndex() { return icon; }

		public bool TryGetMetaData(string metaKey, ref string value)
		{
			string found;
			if (!meta.TryGetValue(metaKey, out found))
				return false;
			value = found;
			return true;
		}
	}
}
