// Stand-in for UnityEngine.Debug (Unity is not on these machines): log lines go to
// Application.logMessageReceived, where the player program prints them; drawing does nothing.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		public static bool isDebugBuild
		{
			// Always true in this stub, whereas Unity gives true only in the Editor and in
			// development builds.
			get { return true; }
		}

		public static void Log(object message) { Application.Log(LogType.Log, message); }
		/// <summary>
		/// The context object is dropped by every overload that takes one, whereas Unity uses it to
		/// link the message to that object in the Editor.
		/// </summary>
		public static void Log(object message, Object context) { Application.Log(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Application.Log(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Application.Log(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Application.Log(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { Application.Log(LogType.Warning, string.Format(format, args)); }
		public static void LogError(object message) { Application.Log(LogType.Error, message); }
		public static void LogError(object message, Object context) { Application.Log(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Application.Log(LogType.Error, string.Format(format, args)); }
		public static void LogErrorFormat(Object context, string format, params object[] args) { Application.Log(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception exception) { Application.Log(LogType.Exception, exception); }
		public static void LogException(Exception exception, Object context) { Application.Log(LogType.Exception, exception); }

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}
}
