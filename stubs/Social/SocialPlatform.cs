// Stand-in for Pelnevia's online account and leaderboard service (SocialPlatform): accounts and every score submission are stored on this machine under Application.persistentDataPath/Social/<gameId>/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Pelnevia.Framework.Social
{
	public interface ISocialPlatform
	{
		bool IsAuthenticated { get; }
		bool IsReady { get; }
		bool IsBusy { get; }
		bool IsAvailable { get; }
		bool IsGuest { get; }
		bool IsUploading { get; }
		bool IsBanned { get; }
		bool IsConnected { get; }
		float Progress { get; }
		bool HasPermission { get; }
		ISocialUserInfo CurrentUser { get; }
		void Login(Action<bool> callback);
		void Logout(Action<bool> callback);
		void FetchUser(string userId, Action<ISocialUser> callback);
		void SetPlayerNameAndUpdateOnServer(string name, Action<bool> callback);
		void Post(string message, Action<bool> callback);
		void Post(ShareContent content, Action<bool> callback);
		void Post(Texture2D image, Action<bool> callback);
		void ShareLink(string url, string text, Action<bool> callback);
		Leaderboard GetScores(string leaderboardId, LeaderboardScope scope);
		LeaderboardEntry ReportScore(long score, int context);
		void GetFriends(Action<SocialFriend[]> callback);
	}

	public class SocialPlatform : ISocialPlatform
	{
		static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { IncludeFields = true };

		internal static SocialPlatform Active;

		readonly ISocialSettings m_settings;
		readonly string m_folder;
		readonly Dictionary<string, Leaderboard> m_boards = new Dictionary<string, Leaderboard>();
		List<SocialUser> m_users;
		SocialUser m_current;

		public SocialPlatform(string gameId, ISocialSettings settings)
		{
			m_settings = settings;
			m_folder = Path.Combine(Application.persistentDataPath, "Social", SafeName(gameId));
			Directory.CreateDirectory(m_folder);
			string usersFile = Path.Combine(m_folder, "users.json");
			m_users = File.Exists(usersFile) ? JsonSerializer.Deserialize<List<SocialUser>>(File.ReadAllText(usersFile), s_json) : new List<SocialUser>();
			Active = this;
		}

		public bool IsAuthenticated { get { return m_current != null; } }
		public bool IsReady { get { return m_current != null; } }
		public bool IsBusy { get { return false; } }
		public bool IsAvailable { get { return true; } }
		public bool IsGuest { get { return false; } }
		public bool IsUploading { get { return false; } }
		public bool IsBanned { get { return false; } }
		public bool IsConnected { get { return true; } }
		public float Progress { get { return 1f; } }
		public bool HasPermission { get { return m_current != null; } }
		public ISocialUserInfo CurrentUser { get { return m_current; } }

		internal string CurrentUserId { get { return m_current != null ? m_current.id : null; } }

		internal string Folder { get { return m_folder; } }

		// Signs in with the stored credentials; without any (or for an id this store does not know) a new local account is made and its credentials stored.
		public void Login(Action<bool> callback)
		{
			m_current = null;
			SocialUser user = string.IsNullOrEmpty(m_settings.userID) ? null : m_users.Find(u => u.id == m_settings.userID);
			if (user != null && user.key != m_settings.userKey)
			{
				callback(false);
				return;
			}
			if (user == null)
			{
				user = new SocialUser { id = Guid.NewGuid().ToString("N"), key = Guid.NewGuid().ToString("N") };
				user.defaultName = user.name = "Rider-" + user.id.Substring(0, 6).ToUpperInvariant();
				m_users.Add(user);
				SaveUsers();
				m_settings.userID = user.id;
				m_settings.userKey = user.key;
			}
			m_current = user;
			Active = this;
			callback(true);
		}

		// Drops the stored credentials and signs in as a new player.
		public void Logout(Action<bool> callback)
		{
			m_settings.ClearCredentials();
			Login(callback);
		}

		public void FetchUser(string userId, Action<ISocialUser> callback)
		{
			callback(m_users.Find(u => u.id == userId));
		}

		public void SetPlayerNameAndUpdateOnServer(string name, Action<bool> callback)
		{
			if (m_current == null)
			{
				callback(false);
				return;
			}
			m_current.name = name;
			SaveUsers();
			callback(true);
		}

		// Nothing to post to from this machine.
		public void Post(string message, Action<bool> callback) { callback(false); }
		public void Post(ShareContent content, Action<bool> callback) { callback(false); }
		public void Post(Texture2D image, Action<bool> callback) { callback(false); }

		// Kept as the current user's metadata under url (the game stores "Email" this way).
		public void ShareLink(string url, string text, Action<bool> callback)
		{
			if (m_current == null)
			{
				callback(false);
				return;
			}
			m_current.meta[url] = text;
			SaveUsers();
			callback(true);
		}

		public Leaderboard GetScores(string leaderboardId, LeaderboardScope scope)
		{
			Leaderboard board;
			if (!m_boards.TryGetValue(leaderboardId, out board))
			{
				board = new Leaderboard(this, Path.Combine(m_folder, SafeName(leaderboardId) + ".board"));
				m_boards.Add(leaderboardId, board);
			}
			return board;
		}

		public LeaderboardEntry ReportScore(long score, int context)
		{
			return null;
		}

		public void GetFriends(Action<SocialFriend[]> callback)
		{
			callback(new SocialFriend[0]);
		}

		void SaveUsers()
		{
			File.WriteAllText(Path.Combine(m_folder, "users.json"), JsonSerializer.Serialize(m_users, s_json));
		}

		static string SafeName(string name)
		{
			foreach (char c in Path.GetInvalidFileNameChars())
				name = name.Replace(c, '_');
			return name;
		}
	}
}
