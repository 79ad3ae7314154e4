// Stand-in for UnityEngine.RemoteSettings (Unity Analytics' remote settings; Unity is not on these machines): no remote values reach this machine, so every lookup gives its default and Updated never fires.
using System;

namespace UnityEngine
{
	public static class RemoteSettings
	{
		public static event Action Updated;

		public static string GetString(string key, string defaultValue)
		{
			return defaultValue;
		}

		public static int GetInt(string key, int defaultValue)
		{
			return defaultValue;
		}

		public static bool GetBool(string key, bool defaultValue)
		{
			return defaultValue;
		}

		public static string[] GetKeys()
		{
			return new string[0];
		}
	}
}
