/*
 * Singleton that hands social operations to a single ISocialPlatform. Initialize builds that
 * platform from the configured social game id and the profile's saved social settings, then starts
 * logging in at once. Platform stays null until Initialize runs, so every forwarding member
 * depends on it having run first. Login success or failure goes to both debugging output and the
 * log.
 */
using Pelnevia.Framework.Social;

public partial class SocialManager : Singleton<SocialManager>, ISocialPlatform
{
	public SocialManager()
	{
	}

	/// <summary>
	/// Gives the same object as Singleton&lt;SocialManager&gt;.Instance.
	/// </summary>
	public static SocialManager Instance2
	{
		get
		{
			return Singleton<SocialManager>.Instance;
		}
	}

	private ISocialPlatform platform;

	private ISocialPlatform Platform
	{
		get
		{
			return platform;
		}
		set
		{
			platform = value;
		}
	}

	protected override void Initialize()
	{
		// The platform gets the social settings part from the profile store, so the stored user id
		// and key come from saved data.
		Platform = new SocialPlatform(Pelnevia.Downhill.Config.GameConfig.ActiveConfig.socialGameID, 
			(ISocialSettings)SettingsManager.ProfileStore.Data.Social);
		// Login is requested right after creation, with OnLoginCompleted receiving the result.
		Login(OnLoginCompleted);
	}

	private void OnLoginCompleted(bool success)
	{
		// On success, the name comes from casting Platform.CurrentUser to ISocialUser. Both
		// branches write to the debugging output under the same "social_user" key.
		if (success)
		{
			DebuggingOutput.AddOutput("social_user", 
				"Social status: logged in as " + ((ISocialUser)Platform.CurrentUser).UserName);
			Log.Write("User {0} authenticated.", 
				((ISocialUser)Platform.CurrentUser).UserName);
		}
		else
		{
			DebuggingOutput.AddOutput("social_user", "Social status: authentication failed!");
			Log.Write("User authentication failed!", new object[0]);
		}
	}

	/// <summary>
	/// This and the status properties below read the platform each time and cache nothing.
	/// </summary>
	public bool IsAuthenticated
	{
		get
		{
			return Platform.IsAuthenticated;
		}
	}

	public bool IsReady
	{
		get
		{
			return Platform.IsReady;
		}
	}

	public bool IsBusy
	{
		get
		{
			return Platform.IsBusy;
		}
	}

	public bool IsAvailable
	{
		get
		{
			return Platform.IsAvailable;
		}
	}

	public bool IsGuest
	{
		get
		{
			return Platform.IsGuest;
		}
	}

	public bool IsUploading
	{
		get
		{
			return Platform.IsUploading;
		}
	}

	public bool IsBanned
	{
		get
		{
			return Platform.IsBanned;
		}
	}

	public bool IsConnected
	{
		get
		{
			return Platform.IsConnected;
		}
	}

	public float Progress
	{
		get
		{
			return Platform.Progress;
		}
	}

	public bool HasPermission
	{
		get
		{
			return Platform.HasPermission;
		}
	}

	public void Login(System.Action<bool> callback)
	{
		Platform.Login(callback);
	}

	public ISocialUserInfo CurrentUser
	{
		get
		{
			return Platform.CurrentUser;
		}
	}

	public void Logout(System.Action<bool> callback)
	{
		Platform.Logout(callback);
	}

	public void FetchUser(string userId, System.Action<ISocialUser> callback)
	{
		Platform.FetchUser(userId, callback);
	}

	public void Post(string message, System.Action<bool> callback)
	{
		Platform.Post(message, callback);
	}

	public void Post(ShareContent content, System.Action<bool> callback)
	{
		Platform.Post(content, callback);
	}

	public void Post(UnityEngine.Texture2D image, System.Action<bool> callback)
	{
		Platform.Post(image, callback);
	}

	public void SetPlayerNameAndUpdateOnServer(string name, System.Action<bool> accepted)
	{
		Platform.SetPlayerNameAndUpdateOnServer(name, accepted);
	}

	public void ShareLink(string url, string text, System.Action<bool> callback)
	{
		Platform.ShareLink(url, text, callback);
	}

	public Leaderboard GetScores(string leaderboardId)
	{
		// The one-argument overload defaults the scope to Global.
		return GetScores(leaderboardId, LeaderboardScope.Global);
	}

	public Leaderboard GetScores(string leaderboardId, LeaderboardScope scope)
	{
		// Returns whatever Leaderboard the platform produces for the given id and scope.
		return Platform.GetScores(leaderboardId, scope);
	}

	public LeaderboardEntry ReportScore(long score, int context)
	{
		return Platform.ReportScore(score, context);
	}

	public void GetFriends(System.Action<SocialFriend[]> callback)
	{
		Platform.GetFriends(callback);
	}
}
