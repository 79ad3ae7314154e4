// Stand-in for UnityEngine.Application (Unity is not on these machines). persistentDataPath comes
// from the setting DOWNHILL_DATA_PATH, else a folder under the working directory; Quit asks the
// wantsToQuit handlers, sends OnApplicationQuit and ends the frame loop; log lines are handed to
// logMessageReceived.
using System;
using System.IO;

namespace UnityEngine
{
	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		LinuxPlayer = 13,
		LinuxEditor = 16
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event Func<bool> wantsToQuit;
		public static event Action quitting;
		public static event LogCallback logMessageReceived;

		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
		public static bool runInBackground { get; set; }
		/// <summary>
		/// Fixed at true in this stub; Unity's isFocused follows whether the player window has
		/// focus.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isFocused { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string version { get { return "1.0"; } }
		public static string productName { get { return "Downhill"; } }
		public static string companyName { get { return "Pelnevia"; } }

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("DOWNHILL_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string dataPath
		{
			get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(dataPath, "StreamingAssets"); }
		}

		public static void Quit()
		{
			if (wantsToQuit != null)
				foreach (Func<bool> handler in wantsToQuit.GetInvocationList())
					if (!handler())
						return;
			Engine.SendQuit();
			quitting?.Invoke();
			Engine.isQuitting = true;
		}

		/// <summary>
		/// This stub only writes a log line; Unity opens the URL with the system's browser or
		/// handler.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		internal static void Log(LogType type, object message)
		{
			string text = message is Exception e ? e.GetType().Name + ": " + e.Message : message?.ToString() ?? "Null";
			string stack = message is Exception ex ? ex.StackTrace ?? "" : "";
			logMessageReceived?.Invoke(text, stack, type);
		}

		internal static void ResetHandlers()
		{
			wantsToQuit = null;
			quitting = null;
			targetFrameRate = -1;
		}
	}
}
